/*
 * Stores, removes and looks up Measurement entities through one LocalIdsDbContext, and hands most
 * filtered reads to the recording and measurement query services. Add and Remove only change the
 * context's change tracker. Nothing in this class saves, so changes reach the database only when
 * the context is saved. Queries that return collections are run at once with ToList.
 */
using IdsInfrastructure.DataStructures.JunctionTables;
using IdsInfrastructure.EF;
using IdsInfrastructure.Services.Repositories.QueryServices;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Measurements;
using Microsoft.EntityFrameworkCore;

namespace IdsInfrastructure.Services.Repositories
{
    public class MeasurementRepository
        : IMeasurementRepository
    {
        /// <summary>
        /// The same context is used for direct queries and staging, so staged adds and removes live
        /// in its tracker until it is saved.
        /// </summary>
        private LocalIdsDbContext _idsDbContext;

        private IRecordingQueryService _recordingQueryService;
        private IMeasurementQueryService _measurementQueryService;

        public MeasurementRepository(
            LocalIdsDbContext idsDbContext,
            IRecordingQueryService recordingQueryService,
            IMeasurementQueryService measurementQueryService
            )
        {
            _idsDbContext = idsDbContext;
            _recordingQueryService = recordingQueryService;
            _measurementQueryService = measurementQueryService;
        }

        /// <summary>
        /// Counts the recordings that the recording query service returns for this measurement; a
        /// measurement with no recordings gives 0.
        /// </summary>
        public int GetMeasurementCardinality(Measurement measurement)
        {
            return _recordingQueryService.GetAllFromMeasurement(measurement).Count();
        }
        /// <summary>
        /// Only marks the entity as Deleted in the tracker; the row stays until the context is
        /// saved.
        /// </summary>
        public void RemoveMeasurement(Measurement measurement)
        {
            _idsDbContext.Measurement.Remove(measurement);
        }
        /// <summary>
        /// id must box a long, or the unboxing cast throws InvalidCastException; First throws
        /// InvalidOperationException when no measurement has that id.
        /// </summary>
        public Measurement Get(object id)
        {
            return _idsDbContext.Measurement
                .Where(m => m.Id == (long)id)
                .First();
        }
        /// <summary>
        /// Same cast rule as Get, but returns null instead of throwing when nothing matches.
        /// </summary>
        public Measurement Find(object id)
        {
            return _idsDbContext.Measurement
                .FirstOrDefault(m => m.Id == (long)id);
        }
        /// <summary>
        /// Marks the measurement as Added; it gets no saved row until the context is saved.
        /// </summary>
        public void Add(Measurement measurement)
        {
            _idsDbContext.Measurement.Add(measurement);
        }

        public Measurement? GetSampleMeasurementFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
        {
            return _measurementQueryService.GetSampleMeasurementFromCalibratedMeasurement(calibratedMeasurement);
        }
        public Measurement GetCalibrationMeasurementFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
        {
            return _measurementQueryService.GetCalibrationMeasurementFromCalibratedMeasurement(calibratedMeasurement);
        }
        public IEnumerable<Measurement> GetAllOrphanSampleMeasurements()
        {
            // Left outer join: GroupJoin plus DefaultIfEmpty yields a null junction value for a
            // measurement with no MeasurementCalibratedMeasurement row. Example: sample
            // measurement 7 with no junction rows gives one row with null and is kept. Measurement
            // 8 with two junction rows gives two non-null rows and is dropped.
            var result = _idsDbContext.Measurement
                .GroupJoin(_idsDbContext.MeasurementCalibratedMeasurement,
                    m => m.Id,
                    mcm => mcm.MeasurementId,
                    (m, mcm) => new { Measurement = m, MeasurementCalibratedMeasurement = mcm })
                .SelectMany(g => g.MeasurementCalibratedMeasurement.DefaultIfEmpty(),
                    (m, cm) => new { Measurement = m.Measurement, CalibratedMeasurement = cm })
                .Where(join => join.CalibratedMeasurement == null
                    && join.Measurement.RecordingType == RecordingType.Sample)
                .Select(join => join.Measurement);

            // ToList runs the query now, while the context is still usable, instead of on later
            // enumeration.
            return result.ToList();
        }
        /// <summary>
        /// Same left-join test as the sample version, but keeps only measurements whose
        /// RecordingType is Calibration.
        /// </summary>
        public IEnumerable<Measurement> GetAllOrphanCalibrationMeasurements()
        {
            var result = _idsDbContext.Measurement
                .GroupJoin(_idsDbContext.MeasurementCalibratedMeasurement,
                    m => m.Id,
                    mcm => mcm.MeasurementId,
                    (m, mcm) => new { Measurement = m, MeasurementCalibratedMeasurement = mcm })
                .SelectMany(g => g.MeasurementCalibratedMeasurement.DefaultIfEmpty(),
                    (m, cm) => new { Measurement = m.Measurement, CalibratedMeasurement = cm })
                .Where(join => join.CalibratedMeasurement == null
                    && join.Measurement.RecordingType == RecordingType.Calibration)
                .Select(join => join.Measurement);

            return result.ToList();
        }
        /// <summary>
        /// Materialised with ToList so callers get a fixed list, not a deferred query.
        /// </summary>
        public IEnumerable<Measurement> GetAllSampleMeasurements()
        {
            return _measurementQueryService.GetAllSampleMeasurements().ToList();
        }
        public IEnumerable<Measurement> GetAllCalibrationMeasurements()
        {
            return _measurementQueryService.GetAllCalibrationMeasurements().ToList();
        }
        public IReadOnlyDictionary<long, IReadOnlyList<string>> GetUsedInNames(IEnumerable<Recording> recordings)
        {
            // Recording ids are deduplicated first, so a recording passed twice adds only one id
            // to the query.
            return _measurementQueryService.GetUsedInNames(recordings.Select(r => r.Id).Distinct().ToList());
        }
        public IEnumerable<Measurement> GetAllWithChildRecording(Recording recording)
        {
            return _measurementQueryService.GetAllWithChildRecording(recording).ToList();
        }
    }
}
