/*
 * Builds Entity Framework queries over recordings, eager-loading each recording's filter and its
 * clauses, and narrows them through the link tables that tie recordings to measurements and
 * measurements to calibrated measurements. The IQueryable results are deferred, so nothing runs
 * against the database until the caller enumerates them. The V2P1, V3P1 and V1P2 lookups first
 * find V1P1 for the same measurement. They then choose an Exoid or Pulsoid filter expression from
 * the query expression service by its device type and apply it to that measurement's recordings.
 */
using Microsoft.EntityFrameworkCore;
using WellaRia.Entities.Measurements;
using IdsInfrastructure.DataStructures.JunctionTables;
using IdsInfrastructure.EF;
using WellaRia.Entities.Recordings;

namespace IdsInfrastructure.Services.Repositories.QueryServices
{
    public class RecordingQueryService : IRecordingQueryService
    {
        private readonly LocalIdsDbContext _dbContext;
        private readonly IQueryExpressionService _queryExpressionService;
        
        public RecordingQueryService(LocalIdsDbContext dbContext, IQueryExpressionService queryExpressionService)
        {
            _dbContext = dbContext;
            _queryExpressionService = queryExpressionService;
        }

        /// <summary>
        /// Every query in this class starts here, so the recordings it returns carry Filter and its
        /// clause list already loaded instead of leaving them unloaded.
        /// </summary>
        private IQueryable<Recording> _getRecordingsIncludingFilters()
        {
            return _dbContext.Recording.Include(r => r.Filter)
                .Include("Filter._clauses"); // Cannot find a more strongly typed way to navigate lists of owned types :( 
        }
        
        public IQueryable<Recording> GetAllRecordings()
        {
            return _getRecordingsIncludingFilters();
        }

        public IQueryable<Recording> GetAllOrphanRecordings()
        {
            var recordingQuery = _getRecordingsIncludingFilters();
            
            // Left outer join: DefaultIfEmpty yields a null link row for a recording with no
            // MeasurementRecording entry, and keeping only those nulls leaves recordings linked to
            // no measurement. A recording with three links gives three joined rows, none null, so
            // it is dropped.
            var emptyRecordingsQuery =
                from r in recordingQuery
                join mr in _dbContext.MeasurementRecording
                    on r.Id equals mr.RecordingId into subGroup
                from measurementRecording in subGroup.DefaultIfEmpty()
                select new { Recording = r, MeasurementRecording = measurementRecording } into rMr
                where rMr.MeasurementRecording == null
                select rMr.Recording;
                         
            return emptyRecordingsQuery;
        }

        public IQueryable<Recording> GetAllFromMeasurement(Measurement measurement)
        {
            var recordingQuery = _getRecordingsIncludingFilters();
            
            // Inner join, so a recording appears once per link row; a recording linked twice to
            // the same measurement would be returned twice.
            var measurementRecordingsWithRecordingsQuery = 
                from r in recordingQuery 
                join mr in _dbContext.MeasurementRecording
                    on r.Id equals mr.RecordingId
                select new { Recording =  r, MeasurementRecording =  mr };

            // Only measurement.Id is read, so any instance carrying the right Id selects the same
            // recordings.
            var pickedRecordingsQuery = from rMr in measurementRecordingsWithRecordingsQuery
                join m in _dbContext.Measurement on rMr.MeasurementRecording.MeasurementId equals m.Id
                where m.Id == measurement.Id
                select rMr.Recording;
            
            return pickedRecordingsQuery;
        }
        
        /// <summary>
        /// Exact, case-sensitive match; callers send every other device type, null included, down
        /// the Pulsoid branch.
        /// </summary>
        private static bool _isExoid(Recording v1p1) => v1p1.DeviceType == "Exoid";

        public Recording? GetV1P1FromMeasurement(Measurement measurement)
        {
            // Sorting by absolute bias descending makes FirstOrDefault return the match with the
            // largest magnitude; biases -5 and 3 put the -5 recording first.
            var orderedRecordingsFromMeasurement = GetAllFromMeasurement(measurement)
                .OrderByDescending(r => Math.Abs(r.RecordingBias));

            Recording? v1p1 = orderedRecordingsFromMeasurement
                .FirstOrDefault(_queryExpressionService.CreateZetaP1FilterExpression());
            
            return v1p1;
        }

        public Recording? GetV2P1FromMeasurement(Measurement measurement)
        {
            // Runs the V1P1 lookup as its own query before the final one, and returns null when no
            // V1P1 exists, since the filter is built from it.
            var v1p1 = GetV1P1FromMeasurement(measurement);
            if (v1p1 == null)
                return null;

            var filter = _isExoid(v1p1)
                ? _queryExpressionService.CreateExoidZetaV2P1FilterExpression(v1p1)
                : _queryExpressionService.CreatePulsoidZetaV2P1FilterExpression(v1p1);
            
            // No ordering is applied, so when several recordings match, which one comes back is
            // left to the database.
            var v2p1 = GetAllFromMeasurement(measurement).FirstOrDefault(filter);
            return v2p1;
        }

        public Recording? GetV3P1FromMeasurement(Measurement measurement)
        {
            var v1p1 = GetV1P1FromMeasurement(measurement);
            if (v1p1 == null)
                return null;

            var filter = _isExoid(v1p1)
                ? _queryExpressionService.CreateExoidZetaV3P1FilterExpression(v1p1) 
                : _queryExpressionService.CreatePulsoidZetaV3P1FilterExpression(v1p1);
            
            var v3p1 = GetAllFromMeasurement(measurement).FirstOrDefault(filter);
            return v3p1;
        }

        public Recording? GetV1P2FromMeasurement(Measurement measurement)
        {
            var v1p1 = GetV1P1FromMeasurement(measurement);
            if (v1p1 == null)
                return null;

            var filter = _isExoid(v1p1)
                ? _queryExpressionService.CreateExoidZetaV1P2FilterExpression(v1p1)
                : _queryExpressionService.CreatePulsoidV1P2FilterExpression(v1p1);
            
            var v1p2 = GetAllFromMeasurement(measurement).FirstOrDefault(filter);
            return v1p2;
        }

        public IQueryable<Recording> GetAllSampleRecordingsFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
        {
            var recordingQuery = _getRecordingsIncludingFilters();
           
            var recordingBases = recordingQuery.Join(
                _dbContext.MeasurementRecording, 
                r => r.Id, 
                mr => mr.RecordingId, 
                (r, mr) => new { r, mr });
           
            // Links the two join chains through their shared MeasurementId, then keeps only Sample
            // recordings of the given calibrated measurement; a recording reached through more
            // than one matching link appears once per path.
            var recordingsForCalibratedMeasurement = recordingBases.Join(
                _dbContext.MeasurementCalibratedMeasurement,
                recBase => recBase.mr.MeasurementId,
                mcm => mcm.MeasurementId,
                (recBase, mcm) => new { Recording = recBase.r, mcm }).Where(
                join => join.mcm.CalibratedMeasurementId == calibratedMeasurement.Id 
                        && join.Recording.RecordingType == RecordingType.Sample)
                .Select(join => join.Recording);

           return recordingsForCalibratedMeasurement;
        }
    }
}
