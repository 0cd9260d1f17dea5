/*
 * Maps RecordingFilter with its clauses stored through a private field and a required one-to-one
 * link to its Recording.
 */
using WellaRia.Entities.Recordings;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace IdsInfrastructure.EF;

public class RecordingFilterEntityConfiguration : IEntityTypeConfiguration<RecordingFilter>
{
    public void Configure(EntityTypeBuilder<RecordingFilter> builder)
    {
        // UserDefinedClauses is left unmapped, so the clauses persist only through _clauses.
        builder.Ignore(rf => rf.UserDefinedClauses);
        // The field is named by a string, so renaming _clauses breaks the mapping when the model
        // is built.
        builder.HasMany<RecordingFilterClause>("_clauses")
            .WithOne()
            .HasForeignKey(rfc => rfc.RecordingFilterId)
            .IsRequired();

        // One-to-one relationship where a recording has at most one filter
        builder.HasOne<Recording>()
            .WithOne(r => r.Filter)
            .HasForeignKey<RecordingFilter>(rf => rf.RecordingId)
            .IsRequired();
    }
}
