/*
 * Maps a one-to-many link from Recording to Blockade with no navigation property on either side,
 * so the link exists only through the Blockade.RecordingId foreign key.
 */
using WellaRia.Entities.Recordings;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Domain.DataStructures.DbContexts;

public class RecordingEntityConfiguration : IEntityTypeConfiguration<Recording>
{
    public void Configure(EntityTypeBuilder<Recording> builder)
    {
        builder.HasMany<Blockade>().WithOne().HasForeignKey(r => r.RecordingId);
    }
}
