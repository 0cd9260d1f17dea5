/*
 * Gives read access to measurements: composable queries for calibration measurements, sample
 * measurements and measurements linked to a recording; a lookup of names keyed by recording id;
 * and single-measurement lookups from a calibrated measurement.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;

namespace IdsInfrastructure.Services.Repositories.QueryServices;

public interface IMeasurementQueryService
{
	IQueryable<Measurement> GetAllCalibrationMeasurements();
	IQueryable<Measurement> GetAllSampleMeasurements();
	IQueryable<Measurement> GetAllWithChildRecording(Recording recording);
	IReadOnlyDictionary<long, IReadOnlyList<string>> GetUsedInNames(IReadOnlyCollection<long> recordingIds);
	Measurement GetCalibrationMeasurementFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement);
	Measurement GetSampleMeasurementFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement);
}
