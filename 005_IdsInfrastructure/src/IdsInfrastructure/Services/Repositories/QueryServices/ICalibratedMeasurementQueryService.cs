/*
 * Finds calibrated measurements: all of them as a query, the one behind a measurement subset, or
 * those of a measurement.
 */
using WellaRia.Entities.Measurements;

namespace IdsInfrastructure.Services.Repositories.QueryServices;

public interface ICalibratedMeasurementQueryService
{
    IQueryable<CalibratedMeasurement> GetAllCalibratedMeasurements();
    CalibratedMeasurement GetFromMeasurementSubset(MeasurementSubset measurementSubset);
    IQueryable<CalibratedMeasurement> GetAllFromMeasurement(Measurement measurement);
}
