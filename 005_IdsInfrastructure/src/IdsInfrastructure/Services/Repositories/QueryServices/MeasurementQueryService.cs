/*
 * Answers read-only questions about measurements by joining the Measurement set with two junction
 * sets. MeasurementCalibratedMeasurement links measurements to calibrated measurements, and
 * MeasurementRecording links measurements to the recordings they contain. Methods that return
 * IQueryable build the query without running it, so it runs against the injected context only when
 * the caller enumerates it. GetUsedInNames instead runs its queries at once and builds the result
 * in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using IdsInfrastructure.DataStructures.JunctionTables;
using IdsInfrastructure.EF;
using Microsoft.EntityFrameworkCore;

namespace IdsInfrastructure.Services.Repositories.QueryServices
{
    public class MeasurementQueryService : IMeasurementQueryService
    {
        /// <summary>
        /// The one context that every query in this class reads from, so deferred results stay tied
        /// to its lifetime.
        /// </summary>
        private LocalIdsDbContext _dbContext;

        public MeasurementQueryService(LocalIdsDbContext dbContext)
        {
            _dbContext = dbContext;
        }
        
        /// <summary>
        /// Single throws if no linked calibration measurement exists or if more than one matches.
        /// </summary>
        public Measurement GetCalibrationMeasurementFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
        {
            // Join the Measurement with the MeasurementCalibratedMeasurement DbSet on the Measurement.Id and
            // MeasurementCalibratedMeasurement.MeasurementId foreign key. Then, get the single result where the join's
            // MeasurementCalibratedMeasurement.CalibratedMeasurementId equals the specified calibratedMeasurement.Id, and
            // is a calibration measurement.
            return _dbContext.Measurement
                .Join(_dbContext.MeasurementCalibratedMeasurement,
                    m => m.Id,
                    mcm => mcm.MeasurementId,
                    (m, mcm) => new {Measurement = m, MeasurementCalibratedMeasurement = mcm})
                .Where(join => join.MeasurementCalibratedMeasurement.CalibratedMeasurementId == calibratedMeasurement.Id
                               && join.Measurement.RecordingType == RecordingType.Calibration)
                .Single()
                .Measurement;
        }
        
        /// <summary>
        /// Single throws if no linked sample measurement exists or if more than one matches.
        /// </summary>
        public Measurement GetSampleMeasurementFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
        {
            // Join the Measurement with the MeasurementCalibratedMeasurement DbSet on the Measurement.Id and
            // MeasurementCalibratedMeasurement.MeasurementId foreign key. Then, get the single result where the join's
            // MeasurementCalibratedMeasurement.CalibratedMeasurementId equals the specified calibratedMeasurement.Id, and
            // is a sample measurement.
            return _dbContext.Measurement
                .Join(_dbContext.MeasurementCalibratedMeasurement,
                    m => m.Id,
                    mcm => mcm.MeasurementId,
                    (m, mcm) => new {Measurement = m, MeasurementCalibratedMeasurement = mcm})
                .Where(join => join.MeasurementCalibratedMeasurement.CalibratedMeasurementId == calibratedMeasurement.Id
                               && join.Measurement.RecordingType == RecordingType.Sample)
                .Single()
                .Measurement;
        }
        
        /// <summary>
        /// Yields one row per matching MeasurementRecording row, so a measurement linked to the
        /// same recording twice appears twice.
        /// </summary>
        public IQueryable<Measurement> GetAllWithChildRecording(Recording recording)
        {
            return _dbContext.Measurement
                .Join(_dbContext.MeasurementRecording,
                    m => m.Id,
                    mr => mr.MeasurementId,
                    (m, mr) => new { Measurement = m, MeasurementRecording = mr })
                .Where(mr => mr.MeasurementRecording.RecordingId == recording.Id)
                .Select(mr => mr.Measurement);
        }
        
        /// <summary>
        /// Maps each recording id to names: for each measurement containing the recording, the
        /// names of that measurement's calibrated measurements if it has any, otherwise the
        /// measurement's own name. Recording ids with no containing measurement get no key.
        /// Example: recording 7 is in measurements 1 and 2, measurement 1 has calibrated
        /// measurements 10 "A" and 11 "B", and measurement 2 has none but is named "M2", which
        /// gives 7 → ["A", "B", "M2"].
        /// </summary>
        public IReadOnlyDictionary<long, IReadOnlyList<string>> GetUsedInNames(IReadOnlyCollection<long> recordingIds)
        {
            // An empty input returns an empty dictionary without querying.
            if (recordingIds.Count == 0)
                return new Dictionary<long, IReadOnlyList<string>>();

            // Ordering by MeasurementId carries through GroupBy, which keeps source order, so each
            // list follows measurement id order. Within one measurement, the lookup keeps the
            // in-memory ordering by calibrated measurement id.
            var parentMeasurements = _dbContext.MeasurementRecording
                .Where(mr => recordingIds.Contains(mr.RecordingId))
                .Join(_dbContext.Measurement,
                    mr => mr.MeasurementId,
                    m => m.Id,
                    (mr, m) => new { mr.RecordingId, MeasurementId = m.Id, m.MeasurementName })
                .OrderBy(p => p.MeasurementId)
                .ToList();

            // Measurements can be used multiple times, so get the unique parent measurement IDs.
            var parentMeasurementIds = parentMeasurements
                .Select(p => p.MeasurementId)
                .Distinct()
                .ToList();

            // Then, we get those parent measurement's associated calibrated measurements.
            var calibratedMeasurementNames = _dbContext.MeasurementCalibratedMeasurement
                .Where(mcm => parentMeasurementIds.Contains(mcm.MeasurementId))
                .Join(_dbContext.CalibratedMeasurement,
                    mcm => mcm.CalibratedMeasurementId,
                    cm => cm.Id,
                    (mcm, cm) => new { mcm.MeasurementId, cm.Id, cm.Name })
                .ToList()
                .OrderBy(cm => cm.Id)
                .ToLookup(cm => cm.MeasurementId, cm => cm.Name);

            // Finally, for each parent measurement, we replace it with its associated calibrated measurements if any
            // exist.
            return parentMeasurements
                .GroupBy(p => p.RecordingId)
                .ToDictionary(
                    g => g.Key,
                    g => (IReadOnlyList<string>)g.SelectMany(p =>
                        calibratedMeasurementNames.Contains(p.MeasurementId)
                            ? calibratedMeasurementNames[p.MeasurementId]
                            : new[] { p.MeasurementName }).ToList());
        }
        
        /// <summary>
        /// Deferred filter on RecordingType.Sample; nothing runs until the result is enumerated.
        /// </summary>
        public IQueryable<Measurement> GetAllSampleMeasurements() =>
            _dbContext.Measurement.Where(m => m.RecordingType == RecordingType.Sample);
        
        /// <summary>
        /// Deferred filter on RecordingType.Calibration, the counterpart of the sample query above.
        /// </summary>
        public IQueryable<Measurement> GetAllCalibrationMeasurements() =>
            _dbContext.Measurement.Where(m => m.RecordingType == RecordingType.Calibration);
    }
}
