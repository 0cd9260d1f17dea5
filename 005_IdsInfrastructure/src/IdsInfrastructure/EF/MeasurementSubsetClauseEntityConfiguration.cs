/*
 * Registers MeasurementSubsetClause with no custom mapping. Its foreign key to the owning subset
 * is set in MeasurementSubsetEntityConfiguration.
 */
using WellaRia.Entities.Measurements;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace IdsInfrastructure.EF;

public class MeasurementSubsetClauseEntityConfiguration : IEntityTypeConfiguration<MeasurementSubsetClause>
{
    public void Configure(EntityTypeBuilder<MeasurementSubsetClause> builder)
    {
        
    }
}
