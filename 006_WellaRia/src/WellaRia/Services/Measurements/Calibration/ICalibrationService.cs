/*
 * Builds a particle calibrator for a calibrated measurement from its sample and calibration
 * measurements.
 */
using WellaRia.Entities.Measurements;

namespace WellaRia.Services.Measurements.Calibration;

public interface ICalibrationService
{
	IParticleCalibrator CreateCalibrator(CalibratedMeasurement calibratedMeasurement, Measurement sampleMeasurement, Measurement calibrationMeasurement);
}
