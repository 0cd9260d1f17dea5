/*
 * Serves calibrated measurement reads through the query service and writes through the shared EF
 * context. Add only stages the entity, so it reaches the database on a later SaveChanges, while
 * DirectDelete runs SQL at once.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Services.Measurements;
using IdsInfrastructure.EF;
using IdsInfrastructure.Services.Repositories.QueryServices;
using Microsoft.EntityFrameworkCore;

namespace IdsInfrastructure.Services.Repositories;

public class CalibratedMeasurementRepository : ICalibratedMeasurementRepository
{
    private readonly LocalIdsDbContext _dbContext;

    private readonly ICalibratedMeasurementQueryService _calibratedMeasurementQueryService;

    public CalibratedMeasurementRepository(LocalIdsDbContext dbContext, ICalibratedMeasurementQueryService calibratedMeasurementQueryService)
    {
        _dbContext = dbContext;
        _calibratedMeasurementQueryService = calibratedMeasurementQueryService;
    }

    /// <summary>
    /// The id must be a boxed ulong, or the cast throws InvalidCastException. First throws
    /// InvalidOperationException when no row matches; Find returns null instead.
    /// </summary>
    public CalibratedMeasurement Get(object id) => 
        _calibratedMeasurementQueryService.GetAllCalibratedMeasurements().First(cm => cm.Id == (ulong)id);

    public CalibratedMeasurement? Find(object id) =>
        _calibratedMeasurementQueryService.GetAllCalibratedMeasurements().FirstOrDefault(cm => cm.Id == (ulong)id);

    public void Add(CalibratedMeasurement calibratedMeasurement)
    {
        _dbContext.CalibratedMeasurement.Add(calibratedMeasurement);
    }

    /// <summary>
    /// ToList runs the query now, so callers get a fixed snapshot instead of a deferred query.
    /// </summary>
    public IEnumerable<CalibratedMeasurement> GetAll() =>
         _calibratedMeasurementQueryService.GetAllCalibratedMeasurements().ToList();
    
    public IEnumerable<CalibratedMeasurement> GetAllFromMeasurement(Measurement measurement) =>
        _calibratedMeasurementQueryService.GetAllFromMeasurement(measurement).ToList();

    public CalibratedMeasurement? GetFromMeasurementSubset(MeasurementSubset measurementSubset) =>
        _calibratedMeasurementQueryService.GetFromMeasurementSubset(measurementSubset);
    
    public void DirectDelete(CalibratedMeasurement calibratedMeasurement)
    {
        // Being a FormattableString, ExecuteSql sends the Id as a parameter. It runs immediately
        // and does not update the change tracker.
        FormattableString aQuery = $"DELETE FROM CalibratedMeasurement WHERE Id = {calibratedMeasurement.Id}";
        _dbContext.Database.ExecuteSql(aQuery);
    }
}
