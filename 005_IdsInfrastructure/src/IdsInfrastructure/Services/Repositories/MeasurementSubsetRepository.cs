/*
 * Stores, removes and loads MeasurementSubset entities through a LocalIdsDbContext. Add and Delete
 * only stage changes in the tracker. Every read loads the navigation named
 * "_measurementSubsetClauses", so each returned subset comes with its clauses.
 */
using IdsInfrastructure.EF;
using WellaRia.Entities.Measurements;
using WellaRia.Services.Measurements;
using Microsoft.EntityFrameworkCore;

namespace IdsInfrastructure.Services.Repositories
{
    public class MeasurementSubsetRepository
        : IMeasurementSubsetRepository
    {
        private LocalIdsDbContext IdsDbContext;

        public MeasurementSubsetRepository(LocalIdsDbContext idsDbContext)
        {
            IdsDbContext = idsDbContext;
        }

        public void Add(MeasurementSubset subset)
        {
            IdsDbContext.MeasurementSubset.Add(subset);
        }
        public void Delete(MeasurementSubset subset)
        {
            IdsDbContext.MeasurementSubset.Remove(subset);
        }
        /// <summary>
        /// The id must box a ulong or the cast throws InvalidCastException, and First throws when
        /// no subset matches.
        /// </summary>
        public MeasurementSubset Get(object measurementSubsetId)
        {
            return IdsDbContext.MeasurementSubset
                .Include("_measurementSubsetClauses")
                .Where(ms => ms.Id == (ulong)measurementSubsetId)
                .First();
        }
        /// <summary>
        /// Same ulong cast rule as Get, but gives null when no subset has that id.
        /// </summary>
        public MeasurementSubset? Find(object measurementSubsetId)
        {
            return IdsDbContext.MeasurementSubset
                .Include("_measurementSubsetClauses")
                .Where(ms => ms.Id == (ulong)measurementSubsetId)
                .FirstOrDefault();
        }
        public IEnumerable<MeasurementSubset> GetAll()
        {
            return IdsDbContext.MeasurementSubset
                .Include("_measurementSubsetClauses")
                .ToList();
        }
        /// <summary>
        /// Filters on CalibratedMeasurementId, so it returns an empty list, not null, when no
        /// subset belongs to the given calibrated measurement.
        /// </summary>
        public IEnumerable<MeasurementSubset> GetAllFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
        {
            return IdsDbContext.MeasurementSubset
                .Include("_measurementSubsetClauses")
                .Where(ms => ms.CalibratedMeasurementId == calibratedMeasurement.Id)
                .ToList();
        }
    }
}
