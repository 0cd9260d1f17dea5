using System.Linq.Expressions;
using WellaRia.Entities;
using WellaRia.Entities.Recordings;

namespace IdsInfrastructure.Services.Filters;

/// <summary>
/// The filter of a project item (recording filter, calibrated measurement filter, measurement subset) as a predicate.
/// </summary>
public interface IFilterService
{
    Expression<Func<ParticleBlockadeJoin, bool>> GetFilterExpression(IProjectItem projectItem);
}
