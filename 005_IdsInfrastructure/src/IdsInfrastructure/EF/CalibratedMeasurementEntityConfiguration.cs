/*
 * Configures how a CalibratedMeasurement relates to its filter, to its particles and to its
 * measurement subsets.
 */
using WellaRia.Entities.Measurements;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace IdsInfrastructure.EF;

internal class CalibratedMeasurementEntityConfiguration : IEntityTypeConfiguration<CalibratedMeasurement>
{
    public void Configure(EntityTypeBuilder<CalibratedMeasurement> builder)
    {
        // Declares a reference navigation to the filter without naming a foreign key, so EF Core
        // picks one by convention.
        builder.HasOne(cm => cm.Filter);

        // No navigation exists on either side of this link. Each Particle row needs a non-null
        // CalibratedMeasurementId, and ParticleEntityConfiguration declares the same foreign key
        // from the particle side.
        builder.HasMany<Particle>()
            .WithOne()
            .HasForeignKey(p => p.CalibratedMeasurementId)
            .IsRequired();

        // Setting up a one-to-many relationship, where many MeasurementSubsets belong to one CalibratedMeasurement.
        builder.HasMany<MeasurementSubset>()
            .WithOne()
            .HasForeignKey(ms => ms.CalibratedMeasurementId)
            .IsRequired();
    }
}
