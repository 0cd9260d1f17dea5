/*
 * Builds Entity Framework queries that return blockades for a recording, a measurement, a
 * measurement subset or a calibrated measurement. Most scoped queries start from the
 * particle–blockade join rows. They narrow those rows by the owning id and by filter expressions
 * from the filter service, then project to the blockade and remove duplicates. The subset query
 * also gets the subset's calibrated measurement from the calibrated-measurement query service, so
 * that measurement's filter applies as well. Other methods refine an existing blockade query by a
 * band around medians, by paging or by ordering, and the returned queries stay deferred until
 * enumerated.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using IdsInfrastructure.EF;
using IdsInfrastructure.Services.Filters;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace IdsInfrastructure.Services.Repositories.QueryServices
{
    public class BlockadeQueryService : IBlockadeQueryService
    {
        private LocalIdsDbContext _dbContext;
        private IFilterService _filterService;

        private IParticleBlockadeJoinQueryService _particleBlockadeQueryService;
        private ICalibratedMeasurementQueryService _calibratedMeasurementQueryService;

        public BlockadeQueryService(
            LocalIdsDbContext dbContext,
            IFilterService filterService,
            IParticleBlockadeJoinQueryService particleBlockadeQueryService,
            ICalibratedMeasurementQueryService calibratedMeasurementQueryService)
        {
            _dbContext = dbContext;
            _filterService = filterService;
            _particleBlockadeQueryService = particleBlockadeQueryService;
            _calibratedMeasurementQueryService = calibratedMeasurementQueryService;
        }

        /// <summary>
        /// This is the base query for the direct lookups. Include loads each blockade's Durations
        /// in the same query.
        /// </summary>
        private IQueryable<Blockade> _getBlockades()
        {
            return _dbContext.Blockade.Include(b => b.Durations);
        }

        public IQueryable<Blockade> GetBlockadeById(object id)
        {
            // The cast unboxes id, so id must be a boxed ulong. A boxed int or long throws
            // InvalidCastException here.
            return _getBlockades().Where(b => b.Id == (ulong)id);
        }

        public IQueryable<Blockade> GetAll()
        {
            return _getBlockades();
        }

        public IQueryable<Blockade> GetAllFromRecording(Recording recording)
        {
            // The filter is built for this recording and applied after the join rows are limited
            // to blockades recorded in it.
            Expression<Func<ParticleBlockadeJoin, bool>> filterExpression = _filterService.GetFilterExpression(recording);

            // Distinct is needed because the query starts from join rows. A blockade joined to
            // three particles would otherwise appear three times.
            return _particleBlockadeQueryService.GetAllParticleBlockadeJoins()
                .Where(pb => pb.Blockade.RecordingId == recording.Id)
                .Where(filterExpression)
                .Select(pb => pb.Blockade)
                .Distinct();
        }

        public IQueryable<Blockade> GetAllFromRecordingInMeasurement(Recording recording, Measurement measurement)
        {
            // This check runs against the database immediately, so a mismatch throws at call time
            // rather than when the result is enumerated. The measurement serves only this check,
            // and no filter expression is applied.
            if (!_dbContext.MeasurementRecording.Any(mr => mr.MeasurementId == measurement.Id && mr.RecordingId == recording.Id))
            {
                throw new ArgumentException($"Recording with Id {recording.Id} is not part of Measurement with Id {measurement.Id}.");
            }
            return _particleBlockadeQueryService.GetAllParticleBlockadeJoins()
                .Where(pb => pb.Blockade.RecordingId == recording.Id)
                .Select(pb => pb.Blockade)
                .Distinct();
        }
        public IQueryable<Blockade> GetAllFromMeasurementSubset(MeasurementSubset measurementSubset)
        {
            // Three conditions combine: the subset's own filter, the filter of its calibrated
            // measurement, and a match on the calibrated measurement id. GetFromMeasurementSubset
            // runs a query at this point.
            Expression<Func<ParticleBlockadeJoin, bool>> filterExpression = _filterService.GetFilterExpression(measurementSubset);
            CalibratedMeasurement calibratedMeasurement = _calibratedMeasurementQueryService.GetFromMeasurementSubset(measurementSubset);
            Expression<Func<ParticleBlockadeJoin, bool>> calibratedMeasurementFilterExpression = _filterService.GetFilterExpression(calibratedMeasurement);

            return _particleBlockadeQueryService.GetAllParticleBlockadeJoins().Where(filterExpression).Where(calibratedMeasurementFilterExpression)
                .Where(pb => pb.Particle.CalibratedMeasurementId == measurementSubset.CalibratedMeasurementId)
                .Select(pb => pb.Blockade)
                .Distinct();
        }

        public IQueryable<Blockade> GetAllFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
        {
            Expression<Func<ParticleBlockadeJoin, bool>> filterExpression = _filterService.GetFilterExpression(calibratedMeasurement);

            return _particleBlockadeQueryService.GetAllParticleBlockadeJoins()
                .Where(pb => pb.Particle.CalibratedMeasurementId == calibratedMeasurement.Id)
                .Where(filterExpression)
                .Select(pb => pb.Blockade)
                .Distinct();
        }

        /// <summary>
        /// The scope is the same as in GetAllFromCalibratedMeasurement, but the filter service is
        /// skipped, so every joined blockade is kept.
        /// </summary>
        public IQueryable<Blockade> GetUnfilteredFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
        {
            return _particleBlockadeQueryService.GetAllParticleBlockadeJoins().Where(pb => pb.Particle.CalibratedMeasurementId == calibratedMeasurement.Id)
                .Select(pb => pb.Blockade)
                .Distinct();
        }

        /// <summary>
        /// Keeps blockades strictly inside median plus or minus one standard deviation for
        /// magnitude, noise and the duration at magnitude proportion 0.25. For example, a magnitude
        /// median of 2.0 nA with sd 0.5 keeps magnitudes in (1.5, 2.5), and both bounds are
        /// excluded.
        /// </summary>
        public IQueryable<Blockade> GetValidZetaCalibrationBlockades(
            IQueryable<Blockade> blockades,
            double magnitudeMedian_nA,
            double noiseMedian_nA,
            double fwqmMedian_ms,
            double magnitudeSd_nA,
            double noiseSd_nA,
            double fwqmSd_ms)
        {
            // The duration is multiplied by 1000 to turn seconds into milliseconds so it matches
            // the ms medians, for example 0.0004 s becomes 0.4 ms. Single expects exactly one
            // duration at proportion 0.25 per blockade.
            return blockades.Where(b => b.BlockadeMagnitude < magnitudeMedian_nA + magnitudeSd_nA
                && b.AverageNoiseSignal < noiseMedian_nA + noiseSd_nA
                && (1000 * b.Durations.Single(d => d.BlockadeMagnitudeProportion == 0.25).Duration_Seconds.Value) < fwqmMedian_ms + fwqmSd_ms
                && b.BlockadeMagnitude > magnitudeMedian_nA - magnitudeSd_nA
                && b.AverageNoiseSignal > noiseMedian_nA - noiseSd_nA
                && (1000 * b.Durations.Single(d => d.BlockadeMagnitudeProportion == 0.25).Duration_Seconds.Value) > fwqmMedian_ms - fwqmSd_ms);
        }

        /// <summary>
        /// pageIndex is zero-based. With pageSize 20, pageIndex 2 skips 40 rows and returns rows 41
        /// to 60 in sort order.
        /// </summary>
        public IQueryable<Blockade> GetPageFromBlockades(IQueryable<Blockade> blockades, int pageIndex, int pageSize, Expression<Func<Blockade, double>> sortExpression, bool orderByAscending = true)
        {
            if (orderByAscending)
            {
                return blockades.OrderBy(sortExpression).Skip(pageIndex * pageSize).Take(pageSize);
            }
            else
            {
                return blockades.OrderByDescending(sortExpression).Skip(pageIndex * pageSize).Take(pageSize);
            }
        }

        /// <summary>
        /// Sorts ascending only. Unlike paging, the sort key here may be any property type.
        /// </summary>
        public IQueryable<Blockade> Sort<TPropertyType>(IQueryable<Blockade> blockades, Expression<Func<Blockade, TPropertyType>> sortExpression)
        {
            return blockades.OrderBy(sortExpression);
        }
    }
}
