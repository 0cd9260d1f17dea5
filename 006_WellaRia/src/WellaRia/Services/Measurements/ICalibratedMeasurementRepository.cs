/*
 * Stores and looks up calibrated measurements by id, by the measurement they come from, or by a
 * measurement subset; Get's result is non-null, while Find's may be null.
 */
using System.Collections.Generic;
using WellaRia.Entities.Measurements;

namespace WellaRia.Services.Measurements;

public interface ICalibratedMeasurementRepository
{
    CalibratedMeasurement Get(object id);
    CalibratedMeasurement? Find(object id);
    void Add(CalibratedMeasurement calibratedMeasurement);
    IEnumerable<CalibratedMeasurement> GetAll();
    IEnumerable<CalibratedMeasurement> GetAllFromMeasurement(Measurement measurement);
    CalibratedMeasurement? GetFromMeasurementSubset(MeasurementSubset measurementSubset);
    void DirectDelete(CalibratedMeasurement calibratedMeasurement);
}
