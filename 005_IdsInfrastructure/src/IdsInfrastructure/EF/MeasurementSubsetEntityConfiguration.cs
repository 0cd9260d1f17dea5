/*
 * Stores a MeasurementSubset's clauses through a private backing field and leaves the public
 * UserDefinedClauses property out of the model. Every clause row requires its subset's id.
 */
using WellaRia.Entities.Measurements;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace IdsInfrastructure.EF;

internal class MeasurementSubsetEntityConfiguration : IEntityTypeConfiguration<MeasurementSubset>
{
    public void Configure(EntityTypeBuilder<MeasurementSubset> builder)
    {
        builder.Ignore(ms => ms.UserDefinedClauses);
        builder.HasMany<MeasurementSubsetClause>("_measurementSubsetClauses")
            .WithOne()
            .HasForeignKey(msc => msc.MeasurementSubsetId)
            .IsRequired();
    }
}
