/*
 * Makes each Recording row carry a required ProjectId foreign key to a Project. Neither type has a
 * navigation to the other, and EF Core makes required relationships cascade on delete by default.
 */
using WellaRia.Entities.Projects;
using WellaRia.Entities.Recordings;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace IdsInfrastructure.EF;

internal class ProjectEntityConfiguration : IEntityTypeConfiguration<Project>
{
    public void Configure(EntityTypeBuilder<Project> builder)
    {
        // One-to-many relationship where a project has many recordings
        builder.HasMany<Recording>()
            .WithOne()
            .HasForeignKey(r => r.ProjectId)
            .IsRequired();
    }
}
