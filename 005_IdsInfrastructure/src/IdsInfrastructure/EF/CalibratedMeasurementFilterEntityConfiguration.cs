/*
 * Maps a CalibratedMeasurementFilter's clauses through a private backing field instead of the
 * public UserDefinedClauses property, and each clause row requires its filter's id.
 */
using WellaRia.Entities.Measurements;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace IdsInfrastructure.EF;

public class CalibratedMeasurementFilterEntityConfiguration : IEntityTypeConfiguration<CalibratedMeasurementFilter>
{
    public void Configure(EntityTypeBuilder<CalibratedMeasurementFilter> builder)
    {
        // UserDefinedClauses is left out of the model, so clauses are stored only through the
        // field mapped below.
        builder.Ignore(cmf => cmf.UserDefinedClauses);
        // The string names a field, so renaming that field in the entity breaks this mapping when
        // the model is built.
        builder.HasMany<CalibratedMeasurementFilterClause>("_calibratedMeasurementFilterClauses")
            .WithOne()
            .HasForeignKey(cmfc => cmfc.CalibratedMeasurementFilterId)
            .IsRequired();
    }
}
