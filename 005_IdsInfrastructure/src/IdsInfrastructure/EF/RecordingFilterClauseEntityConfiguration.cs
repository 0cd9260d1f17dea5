/*
 * Leaves RecordingFilterClause to EF Core conventions; its link to RecordingFilter is set up from
 * the filter's side.
 */
using WellaRia.Entities.Recordings;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace IdsInfrastructure.EF;

public class RecordingFilterClauseEntityConfiguration : IEntityTypeConfiguration<RecordingFilterClause>
{
    public void Configure(EntityTypeBuilder<RecordingFilterClause> builder)
    {
        
    }
}
