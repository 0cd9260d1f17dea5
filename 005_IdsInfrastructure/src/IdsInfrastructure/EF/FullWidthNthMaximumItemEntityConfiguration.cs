/*
 * Registers FullWidthNthMaximumItem with an empty configuration, so its table, key and columns
 * follow EF Core conventions alone.
 */
using WellaRia.Entities.Recordings;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace IdsInfrastructure.EF;

internal class FullWidthNthMaximumItemEntityConfiguration : IEntityTypeConfiguration<FullWidthNthMaximumItem>
{
    public void Configure(EntityTypeBuilder<FullWidthNthMaximumItem> builder)
    {
        
    }
}
