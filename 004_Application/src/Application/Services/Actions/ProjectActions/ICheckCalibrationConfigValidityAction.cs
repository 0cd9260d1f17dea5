using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;

namespace Application.Services.Actions.ProjectActions
{
    /// <summary>
    ///     Checks a calibration configuration and puts the findings into the validity results.
    /// </summary>
    public interface ICheckCalibrationConfigValidityAction
    {
        void CheckConfiguration(IUserDefinedCalibrationConfig calibrationConfig,
            ICalibrationConfigurationValidityResultsGetter validityResults);
    }
}
