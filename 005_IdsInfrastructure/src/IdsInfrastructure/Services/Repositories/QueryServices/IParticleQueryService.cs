/*
 * Returns composable particle queries scoped to a measurement subset, a calibrated measurement or
 * any project item.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities;

namespace IdsInfrastructure.Services.Repositories.QueryServices;

public interface IParticleQueryService
{
	IQueryable<Particle> GetAllFromMeasurementSubset(MeasurementSubset measurementSubset);
	IQueryable<Particle> GetAllFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement);
	IQueryable<Particle> GetAllFromProjectItem(IProjectItem projectItem);
}
