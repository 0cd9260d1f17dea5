/*
 * Supplies the EF Core configuration class for CalibratedMeasurementFilterClause; Configure makes
 * no builder calls, so conventions alone shape how that entity is mapped.
 */
using WellaRia.Entities.Measurements;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Domain.DataStructures.DbContexts;

public class CalibratedMeasurementFilterClauseEntityConfiguration : IEntityTypeConfiguration<CalibratedMeasurementFilterClause>
{
    public void Configure(EntityTypeBuilder<CalibratedMeasurementFilterClause> builder)
    {
    }
}
