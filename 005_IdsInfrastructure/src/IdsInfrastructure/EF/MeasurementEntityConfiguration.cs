/*
 * Configures a Measurement's optional electrolyte name and its two many-to-many links, one to
 * recordings and one to calibrated measurements, each stored through an explicit junction entity.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using IdsInfrastructure.DataStructures.JunctionTables;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace IdsInfrastructure.EF;

internal class MeasurementEntityConfiguration : IEntityTypeConfiguration<Measurement>
{
    public void Configure(EntityTypeBuilder<Measurement> builder)
    {
        // Measurements made before v2.3.0 have no electrolyte name.
        builder.Property(m => m.ElectrolyteName).IsRequired(false);

        // The navigations are named by string, so they can refer to non-public members.
        // UsingEntity's first lambda binds the junction's RecordingId to Recording, and the second
        // binds its MeasurementId back to Measurement.
        builder.HasMany<Recording>("Recordings")
            .WithMany("Measurements")
            .UsingEntity<MeasurementRecording>(
                r => r.HasOne<Recording>().WithMany().HasForeignKey(e => e.RecordingId),
                l => l.HasOne<Measurement>().WithMany().HasForeignKey(e => e.MeasurementId));
        
        // Calibrated measurements use the same shape. The junction's composite key is set in
        // MeasurementCalibratedMeasurementEntityConfiguration.
        builder.HasMany<CalibratedMeasurement>("CalibratedMeasurements")
            .WithMany("Measurements")
            .UsingEntity<MeasurementCalibratedMeasurement>(
                r => r.HasOne<CalibratedMeasurement>().WithMany().HasForeignKey(e => e.CalibratedMeasurementId),
                l => l.HasOne<Measurement>().WithMany().HasForeignKey(e => e.MeasurementId));
    }
}
