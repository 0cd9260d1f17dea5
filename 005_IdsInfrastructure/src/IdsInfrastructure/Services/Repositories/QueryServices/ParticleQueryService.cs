/*
 * Finds the particles of a measurement subset or of a calibrated measurement. It starts from the
 * full particle-blockade-recording join, keeps the rows of the given calibrated measurement,
 * applies the filter expressions built by the filter service and then projects out the particle.
 * GetAllFromProjectItem picks one of these two paths from the runtime type of a project item.
 * Every result is a deferred query, so the filters run in the database when it is enumerated.
 */
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using IdsInfrastructure.EF;
using Microsoft.EntityFrameworkCore;
using IdsInfrastructure.Services.Filters;

namespace IdsInfrastructure.Services.Repositories.QueryServices
{
    public class ParticleQueryService : IParticleQueryService
    {
        IFilterService _filterService;
        IParticleBlockadeJoinQueryService _particleBlockadeQueryService;
        ICalibratedMeasurementQueryService _calibratedMeasurementQueryService;

        public ParticleQueryService(LocalIdsDbContext dbContext, 
            IFilterService filterService,
            IParticleBlockadeJoinQueryService particleBlockadeQueryService,
            ICalibratedMeasurementQueryService calibratedMeasurementQueryService)
        {
            _filterService = filterService;
            _particleBlockadeQueryService = particleBlockadeQueryService;
            _calibratedMeasurementQueryService = calibratedMeasurementQueryService;
        }

        /// <summary>
        /// A subset is filtered twice, by its own expression and by that of the calibrated
        /// measurement looked up for it, so a subset's filters can only narrow that measurement's
        /// filtered particles.
        /// </summary>
        public IQueryable<Particle> GetAllFromMeasurementSubset(MeasurementSubset measurementSubset)
        {
            var measurementSubsetFilter = _filterService.GetFilterExpression(measurementSubset);
            var calibratedMeasurement = _calibratedMeasurementQueryService.GetFromMeasurementSubset(measurementSubset);
            var calibratedMeasurementFilter = _filterService.GetFilterExpression(calibratedMeasurement!);

            // The filters run on the join rows rather than on particles alone, so the filter
            // expressions can test blockade and recording fields too. The particle is selected
            // last.
            return _particleBlockadeQueryService
                .GetAllParticleBlockadeJoins()
                .Where(pbj => pbj.Particle.CalibratedMeasurementId == measurementSubset.CalibratedMeasurementId)
                .Where(measurementSubsetFilter)
                .Where(calibratedMeasurementFilter)
                .Select(pbj => pbj.Particle);
        }

        public IQueryable<Particle> GetAllFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
        {
            var calibratedMeasurementFilter = _filterService.GetFilterExpression(calibratedMeasurement);

            return _particleBlockadeQueryService
                .GetAllParticleBlockadeJoins()
                .Where(pbj => pbj.Particle.CalibratedMeasurementId == calibratedMeasurement.Id)
                .Where(calibratedMeasurementFilter)
                .Select(pbj => pbj.Particle);
        }


        public IQueryable<Particle> GetAllFromProjectItem(IProjectItem projectItem)
        {
            IQueryable<Particle> particles;
            // The type patterns are tested in order. Any other project item type raises
            // InvalidOperationException with that type's name in the message.
            switch (projectItem)
            {
                case MeasurementSubset measurementSubset:
                    particles = GetAllFromMeasurementSubset(measurementSubset);
                    break;
                case CalibratedMeasurement calibratedMeasurement:
                    particles = GetAllFromCalibratedMeasurement(calibratedMeasurement);
                    break;
                default:
                    throw new InvalidOperationException("Cannot get particles from project item of type " + projectItem.GetType().Name);
            }
            return particles;
        }
       


    }
}
