/*
 * Creates a calibration service for a calibration type; either millivolt zeta value may be null.
 */
namespace WellaRia.Services.Measurements.Calibration;

public interface ICalibrationServiceFactory
{
	ICalibrationService Create(CalibrationType calibrationType, double? nanoporeZeta_mv, double? calibrationParticleZetaMean_mv);
}
