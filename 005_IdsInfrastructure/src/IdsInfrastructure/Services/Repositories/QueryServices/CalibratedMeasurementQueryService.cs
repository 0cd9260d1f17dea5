/*
 * Provides calibrated-measurement queries with the filter and its clauses loaded eagerly. These
 * return all calibrated measurements, the one a measurement subset points to, or those linked to a
 * measurement through the MeasurementCalibratedMeasurement rows.
 */
using WellaRia.Entities.Measurements;
using IdsInfrastructure.EF;
using Microsoft.EntityFrameworkCore;

namespace IdsInfrastructure.Services.Repositories.QueryServices
{
    internal class CalibratedMeasurementQueryService : ICalibratedMeasurementQueryService
    {
        private LocalIdsDbContext _dbContext;

        public CalibratedMeasurementQueryService(LocalIdsDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public IQueryable<CalibratedMeasurement> GetAllCalibratedMeasurements()
        {
            return _dbContext.CalibratedMeasurement
                .Include(cm => cm.Filter)
                .Include("Filter._calibratedMeasurementFilterClauses");
        }

        public CalibratedMeasurement GetFromMeasurementSubset(MeasurementSubset measurementSubset)
        {
            // This runs immediately. Single throws when no row, or more than one row, has the
            // subset's CalibratedMeasurementId.
            return GetAllCalibratedMeasurements().Where(cm => cm.Id == measurementSubset.CalibratedMeasurementId).Single();
        }

        public IQueryable<CalibratedMeasurement> GetAllFromMeasurement(Measurement measurement)
        {
            return from cm in GetAllCalibratedMeasurements()
                   join mcm in _dbContext.MeasurementCalibratedMeasurement on cm.Id equals mcm.CalibratedMeasurementId
                   where mcm.MeasurementId == measurement.Id
                   select cm;
        }
    }
}
