/*
 * The signatures chain into one path: validate a user calibration configuration, derive the sample
 * and calibration MeasurementConfigs from it, look up a calibration measurement that already
 * exists for the latter, then create the calibrated measurement.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;

namespace WellaRia.Services.Measurements;

/// <summary>
/// Checks a calibration configuration and creates the measurements and the calibrated measurement from it.
/// </summary>
public interface ICalibratedMeasurementLifeCycleService
{
    bool CheckConfigValidity(IUserDefinedCalibrationConfig config);
    void CheckConfigValidity(IUserDefinedCalibrationConfig config, ICalibrationConfigurationValidityResultsGetter results);
    MeasurementConfig GetSampleMeasurementConfig(IUserDefinedCalibrationConfig calibratedMeasuremntConfig);
    MeasurementConfig GetCalibrationMeasurementConfig(IUserDefinedCalibrationConfig calibratedMeasuremntConfig);
    Measurement? FindExistingCalibrationMeasurement(MeasurementConfig calibrationMeasurementConfig);
    /// <summary>
    /// calibrationMeasurement is nullable, so a calibrated measurement can be created from a sample
    /// measurement alone.
    /// </summary>
    CalibratedMeasurement CreateCalibratedMeasurement(IUserDefinedCalibrationConfig config, Measurement sampleMeasurement, Measurement? calibrationMeasurement);
}
