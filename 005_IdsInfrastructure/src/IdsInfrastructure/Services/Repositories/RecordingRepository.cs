/*
 * Serves recordings by reading through a recording query service and writing through the context
 * directly. Most list methods materialise results with ToList before returning them. Add and
 * Delete only stage changes, while DirectDelete runs an SQL delete at once. The calibration
 * getters check the measurement's type before delegating.
 */
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Recordings;
using IdsInfrastructure.EF;
using IdsInfrastructure.Services.Repositories.QueryServices;
using Microsoft.EntityFrameworkCore;

namespace IdsInfrastructure.Services.Repositories;

public class RecordingRepository(LocalIdsDbContext idsDbContext, IRecordingQueryService recordingQueryService) : IRecordingRepository
{
    private IRecordingQueryService _recordingQueryService = recordingQueryService;
    private LocalIdsDbContext _dbContext = idsDbContext;

    /// <summary>
    /// Throws if no recording matches, where Find returns null instead. The id must box a long; a
    /// boxed int fails the unboxing cast.
    /// </summary>
    public Recording Get(object id) => _recordingQueryService.GetAllRecordings().Single(r => r.Id == (long)id);

    public Recording Find(object id) => _recordingQueryService.GetAllRecordings().SingleOrDefault(r => r.Id == (long)id);

    public void Add(Recording recording) => _dbContext.Recording.Add(recording);

    public void Delete(Recording recording) => _dbContext.Recording.Remove(recording);
    public IEnumerable<Recording> GetAllFromMeasurement(Measurement measurement) => _recordingQueryService.GetAllFromMeasurement(measurement).ToList();

    /// <summary>
    /// ExecuteSql turns the interpolated Id into a query parameter rather than pasting it into the
    /// SQL text.
    /// </summary>
    private FormattableString _createDeleteRecordingCommand(Recording recording) =>
        $"DELETE FROM Recording WHERE Id = {recording.Id}";

    public void DirectDelete(Recording recording)
    {
        // Runs at once without the change tracker, so a tracked copy of this recording stays in
        // the context.
        _dbContext.Database.ExecuteSql(_createDeleteRecordingCommand(recording));
    }

    //************** Custom ******************

    public IEnumerable<Recording> GetAllRecordings() => _recordingQueryService.GetAllRecordings().ToList();

    public IEnumerable<Recording> GetAllOrphanSampleRecordings()
    {
        // Ordering by DisplayOrder == null puts false before true, so ordered recordings come
        // first, then unordered ones, ties broken by Id. With DisplayOrder 2, null, 1 on Ids 5, 3,
        // 9 the result is 9, 5, 3.
        return _recordingQueryService.GetAllOrphanRecordings()
            .Where(r => r.RecordingType == RecordingType.Sample)
            .OrderBy(r => r.DisplayOrder == null)
            .ThenBy(r => r.DisplayOrder)
            .ThenBy(r => r.Id)
            .ToList();
    }

    public IEnumerable<Recording> GetAllOrphanCalibrationRecordings()
    {
        // Same filter-and-order scheme as the sample list, but keeping calibration recordings.
        return _recordingQueryService.GetAllOrphanRecordings()
            .Where(r => r.RecordingType == RecordingType.Calibration)
            .OrderBy(r => r.DisplayOrder == null)
            .ThenBy(r => r.DisplayOrder)
            .ThenBy(r => r.Id)
            .ToList();
    }

    public IEnumerable<Recording> GetAllCalibrationRecordings()
    {
        // Covers all recordings, not just orphans, with the same ordering.
        return _recordingQueryService.GetAllRecordings()
            .Where(r => r.RecordingType == RecordingType.Calibration)
            .OrderBy(r => r.DisplayOrder == null)
            .ThenBy(r => r.DisplayOrder)
            .ThenBy(r => r.Id)
            .ToList();
    }

    public Recording GetZetaV1P1FromCalibrationMeasurement(Measurement calibrationMeasurement)
    {
        // Rejects any measurement that is not a calibration before querying; the three getters
        // below repeat this guard.
        if (calibrationMeasurement.RecordingType != RecordingType.Calibration)
        {
            throw new ArgumentException("Measurement must be of type Calibration", nameof(calibrationMeasurement));
        }

        return _recordingQueryService.GetV1P1FromMeasurement(calibrationMeasurement);
    }

    public Recording GetZetaV2P1FromCalibrationMeasurement(Measurement calibrationMeasurement)
    {
        if (calibrationMeasurement.RecordingType != RecordingType.Calibration)
        {
            throw new ArgumentException("Measurement must be of type Calibration", nameof(calibrationMeasurement));
        }

        return _recordingQueryService.GetV2P1FromMeasurement(calibrationMeasurement);
    }

    public Recording GetZetaV3P1FromCalibrationMeasurement(Measurement calibrationMeasurement)
    {
        if (calibrationMeasurement.RecordingType != RecordingType.Calibration)
        {
            throw new ArgumentException("Measurement must be of type Calibration", nameof(calibrationMeasurement));
        }

        return _recordingQueryService.GetV3P1FromMeasurement(calibrationMeasurement);
    }

    public Recording GetZetaV1P2FromCalibrationMeasurement(Measurement calibrationMeasurement)
    {
        if (calibrationMeasurement.RecordingType != RecordingType.Calibration)
        {
            throw new ArgumentException("Measurement must be of type Calibration", nameof(calibrationMeasurement));
        }

        return _recordingQueryService.GetV1P2FromMeasurement(calibrationMeasurement);
    }
}
