/*
 * Stores and queries measurements of two kinds, sample and calibration, with an orphan query for
 * each kind. It also has lookups from a calibrated measurement to its sample or calibration
 * measurement, and from a recording to the measurements that contain it.
 */
using System.Collections.Generic;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;

namespace WellaRia.Services.Measurements;

public interface IMeasurementRepository
{
    int GetMeasurementCardinality(Measurement measurement);
    void RemoveMeasurement(Measurement measurement);
    Measurement Get(object id);
    Measurement Find(object id);
    void Add(Measurement measurement);
    Measurement? GetSampleMeasurementFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement);
    Measurement GetCalibrationMeasurementFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement);
    IEnumerable<Measurement> GetAllOrphanSampleMeasurements();
    IEnumerable<Measurement> GetAllOrphanCalibrationMeasurements();
    IEnumerable<Measurement> GetAllSampleMeasurements();
    IEnumerable<Measurement> GetAllCalibrationMeasurements();
    /// <summary>
    /// Answers for a batch of recordings in one call, as a read-only map from a long key to a
    /// read-only list of names.
    /// </summary>
    IReadOnlyDictionary<long, IReadOnlyList<string>> GetUsedInNames(IEnumerable<Recording> recordings);
    IEnumerable<Measurement> GetAllWithChildRecording(Recording recording);
}
