/*
 * Gives the measurement-to-recording junction a composite key of MeasurementId and RecordingId, so
 * each pairing is stored once.
 */
using IdsInfrastructure.DataStructures.JunctionTables;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace IdsInfrastructure.EF;

public class MeasurementRecordingEntityConfiguration : IEntityTypeConfiguration<MeasurementRecording>
{
    public void Configure(EntityTypeBuilder<MeasurementRecording> builder)
    {
        builder.HasKey(mr => new { mr.MeasurementId, mr.RecordingId });
    }
}
