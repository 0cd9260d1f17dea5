/*
 * Maps the one-to-many link from a Blockade to its Durations items, so every duration row must
 * carry the BlockadeId of its owning blockade.
 */
using WellaRia.Entities.Recordings;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace IdsInfrastructure.EF;

internal class BlockadeEntityConfiguration : IEntityTypeConfiguration<Blockade>
{
    public void Configure(EntityTypeBuilder<Blockade> builder)
    {
        builder.HasMany(b => b.Durations)
            .WithOne()
            .HasForeignKey(fwhm => fwhm.BlockadeId)
            .IsRequired();
    }
}
