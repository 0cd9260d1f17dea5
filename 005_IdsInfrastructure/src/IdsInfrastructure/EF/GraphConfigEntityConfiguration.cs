/*
 * Links each ProjectItemGraphConfig to a measurement, a recording, a calibrated measurement and a
 * measurement subset through four separate one-to-one foreign keys held on the graph config.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using IdsInfrastructure.DataStructures.Widgets;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace IdsInfrastructure.EF;

public class GraphConfigEntityConfiguration : IEntityTypeConfiguration<ProjectItemGraphConfig>
{
    public void Configure(EntityTypeBuilder<ProjectItemGraphConfig> builder)
    {
        // Because the foreign key sits on the graph config in a one-to-one link, a measurement can
        // have at most one graph config. Cascade removes the config when its measurement row is
        // deleted.
        builder.HasOne<Measurement>()
            .WithOne()
            .HasForeignKey<ProjectItemGraphConfig>(gc => gc.MeasurementId)
            .OnDelete(DeleteBehavior.Cascade);

        builder.HasOne<Recording>()
            .WithOne()
            .HasForeignKey<ProjectItemGraphConfig>(gc => gc.RecordingId)
            .OnDelete(DeleteBehavior.Cascade);

        builder.HasOne<CalibratedMeasurement>()
            .WithOne()
            .HasForeignKey<ProjectItemGraphConfig>(gc => gc.CalibratedMeasurementId)
            .OnDelete(DeleteBehavior.Cascade);

        // The subset link follows the same pattern as the three above. None of the four calls
        // IsRequired, so whether each id may be null follows the property's type.
        builder.HasOne<MeasurementSubset>()
            .WithOne()
            .HasForeignKey<ProjectItemGraphConfig>(gc => gc.MeasurementSubsetId)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
