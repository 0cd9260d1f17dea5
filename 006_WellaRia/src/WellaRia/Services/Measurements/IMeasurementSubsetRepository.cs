/*
 * Adds, deletes and looks up measurement subsets by id or by their calibrated measurement; Get's
 * result is non-null, while Find's may be null.
 */
using System.Collections.Generic;
using WellaRia.Entities.Measurements;

namespace WellaRia.Services.Measurements;

public interface IMeasurementSubsetRepository
{
    void Add(MeasurementSubset subset);
    void Delete(MeasurementSubset subset);
    MeasurementSubset Get(object measurementSubsetId);
    MeasurementSubset? Find(object measurementSubsetId);
    IEnumerable<MeasurementSubset> GetAll();
    IEnumerable<MeasurementSubset> GetAllFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement);
}
