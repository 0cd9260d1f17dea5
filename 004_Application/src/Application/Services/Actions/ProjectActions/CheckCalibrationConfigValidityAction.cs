/*
 * Runs the calibrated measurement service's validity check on a user-defined calibration config,
 * with the caller's results object passed straight through, and logs any exception instead of
 * rethrowing it, so the check never throws to the caller.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.Services.Measurements;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectActions
{
    public class CheckCalibrationConfigValidityAction : ICheckCalibrationConfigValidityAction
    {
        private readonly ICalibratedMeasurementLifeCycleService _calibratedMeasurementService;
        private readonly ILogger<CheckCalibrationConfigValidityAction> _logger;

        public CheckCalibrationConfigValidityAction(ICalibratedMeasurementLifeCycleService calibratedMeasurementService,
            ILogger<CheckCalibrationConfigValidityAction> logger)
        {
            _calibratedMeasurementService = calibratedMeasurementService;
            _logger = logger;
        }

        public void CheckConfiguration(IUserDefinedCalibrationConfig calibrationConfig,
            ICalibrationConfigurationValidityResultsGetter validityResults)
        {
            try
            {
                // The service writes into validityResults itself; this method passes the object on
                // unchanged.
                _calibratedMeasurementService.CheckConfigValidity(calibrationConfig, validityResults);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error while checking calibration configuration validity");
            }
        }
    }
}
