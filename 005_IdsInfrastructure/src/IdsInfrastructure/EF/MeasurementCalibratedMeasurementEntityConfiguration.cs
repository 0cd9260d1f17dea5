/*
 * Gives the measurement-to-calibrated-measurement junction a composite key of both ids, so each
 * pair can be stored only once.
 */
using IdsInfrastructure.DataStructures.JunctionTables;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace IdsInfrastructure.EF;

public class MeasurementCalibratedMeasurementEntityConfiguration
    : IEntityTypeConfiguration<MeasurementCalibratedMeasurement>
{
    public void Configure(EntityTypeBuilder<MeasurementCalibratedMeasurement> builder)
    {
        builder.HasKey(mcm => new { mcm.MeasurementId, mcm.CalibratedMeasurementId });
    }
}
