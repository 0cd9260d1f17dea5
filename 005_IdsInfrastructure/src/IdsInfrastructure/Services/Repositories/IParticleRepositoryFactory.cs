/*
 * Builds a particle repository bound to a given database context.
 */
using IdsInfrastructure.EF;

namespace IdsInfrastructure.Services.Repositories;

public interface IParticleRepositoryFactory
{
    ParticleRepository CreateParticleRepository(LocalIdsDbContext dbContext);
}
