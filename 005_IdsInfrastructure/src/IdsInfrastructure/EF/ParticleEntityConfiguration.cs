using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace IdsInfrastructure.EF;

public class ParticleEntityConfiguration : IEntityTypeConfiguration<Particle>
{
    /// <summary>
    /// Both parents are required, so a particle cannot be saved without both a blockade and a
    /// calibrated measurement. The second relation goes through the private _calibratedMeasurement
    /// navigation.
    /// </summary>
    public void Configure(EntityTypeBuilder<Particle> builder)
    {
        // One to many relationship where a blockade can have many particles/events
        builder.HasOne<Blockade>()
            .WithMany()
            .HasForeignKey(p => p.BlockadeId)
            .IsRequired();

        // One-to-many relationship where a calibrated measurement can have many particles
        builder.HasOne<CalibratedMeasurement>("_calibratedMeasurement")
            .WithMany()
            .HasForeignKey(p => p.CalibratedMeasurementId)
            .IsRequired();
    }
}
