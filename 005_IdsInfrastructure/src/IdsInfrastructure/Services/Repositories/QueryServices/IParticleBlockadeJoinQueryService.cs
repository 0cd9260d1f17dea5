/*
 * Builds queries over particle-blockade join rows: all rows, the rows for a blockade query under
 * one calibrated measurement id, and one sorted page cut from an existing query.
 */
using System.Linq.Expressions;
using WellaRia.Entities.Recordings;

namespace IdsInfrastructure.Services.Repositories.QueryServices;

public interface IParticleBlockadeJoinQueryService
{
	IQueryable<ParticleBlockadeJoin> GetAllParticleBlockadeJoins();
	IQueryable<ParticleBlockadeJoin> GetPageFromParticles(IQueryable<ParticleBlockadeJoin> particles, int pageIndex, int pageSize, bool orderByAscending, Expression<Func<ParticleBlockadeJoin, double>> sortExpression);
	IQueryable<ParticleBlockadeJoin> GetParticleBlockadeJoinsFromBlockades(IQueryable<Blockade> blockades, ulong calibratedMeasurementId);
}
