/*
 * Checks a user calibration configuration form. Each UserSpecifiedInvalid* method returns true and
 * sets a FailedFormValidationResult when its rule fails, and returns false with a null result
 * otherwise. ConfigValid runs all four checks regardless of earlier failures, so every problem is
 * collected in one pass. The two zeta checks pass automatically for SizeAndConcentration
 * calibrations.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.Entities.Recordings;

namespace WellaRia.Services.Measurements.Calibration.Validation
{
    public class CalibrationConfigurationFromValidationService : ICalibrationConfigurationFormValidationService
    {
        /// <summary>
        /// Null, empty or whitespace-only names fail.
        /// </summary>
        public bool UserSpecifiedInvalidName(IUserDefinedCalibrationConfig config, out FailedFormValidationResult? result)
        {
            result = null;
            if (string.IsNullOrWhiteSpace(config.CalibratedMeasurementName))
            {
                result = new FailedFormValidationResult("Please specify a name for your calibrated measurement.");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes for any non-Custom electrolyte, matching NanporeZetaCalculator, which reads the
        /// user value only for Custom.
        /// </summary>
        public bool UserSpecifiedInvalidNanoporeZeta(IUserDefinedCalibrationConfig config, out FailedFormValidationResult? result)
        {
            result = null;

            if (config.CalibrationType == CalibrationType.SizeAndConcentration)
                return false;

            if (config.Electrolyte == ElectrolyteType.Custom)
            {
                if (config.NanoporeZeta_mV == null)
                {
                    result = new FailedFormValidationResult("Nanopore zeta must be numeric.");
                    return true;
                }
            }
            return false;
        }

        public bool UserSpecifiedInvalidParticleZeta(IUserDefinedCalibrationConfig config, out FailedFormValidationResult? result)
        {
            result = null;

            if (config.CalibrationType == CalibrationType.SizeAndConcentration)
                return false;

            // A null or NaN particle zeta fails for every calibration type except
            // SizeAndConcentration.
            if (config.CalibrationParticleZetaMean_mV == null || (config.CalibrationParticleZetaMean_mV != null && double.IsNaN(config.CalibrationParticleZetaMean_mV.Value)))
            {
                result = new FailedFormValidationResult("Calibration particle zeta must be numeric.");
                return true;
            }
            return false;
        }

        public bool UserSpecifiedInvalidRecordingCount(IUserDefinedCalibrationConfig config, List<Recording> userSelectedCalibrationRecordings, List<Recording> userSelectedSampleRecordings, out FailedFormValidationResult? result)
        {
            result = null;
            bool condition;

            // SizeAndZeta needs exactly 1 sample and 4 calibration recordings.
            // SizeAndConcentration needs 1–3 of each, so 2 calibration plus 4 sample recordings
            // fails. Any other type throws ArgumentException instead of returning a result.
            switch (config.CalibrationType)
            {
                case CalibrationType.SizeAndZeta:
                    condition = userSelectedSampleRecordings.Count() != 1 || userSelectedCalibrationRecordings.Count() != 4;
                    break;
                case CalibrationType.SizeAndConcentration:
                    condition = userSelectedCalibrationRecordings.Count() > 3 || userSelectedCalibrationRecordings.Count() < 1 || userSelectedSampleRecordings.Count() > 3 || userSelectedSampleRecordings.Count() < 1;
                    break;
                default:
                    throw new ArgumentException();
            }

            if (condition)
            {
                // The message is chosen by calibration type and covers both groups at once. It
                // does not say which group was out of range.
                result = new FailedFormValidationResult(config.CalibrationType == CalibrationType.SizeAndConcentration ? "Concentration analysis requires 1, 2 or 3 recordings." : "Zeta analysis requires 1 sample and 4 calibration recordings.");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Failures are appended in the order name, nanopore zeta, particle zeta, recording count,
        /// and the list is empty when the config is valid. An unsupported calibration type throws
        /// out of the count check.
        /// </summary>
        public bool ConfigValid(IUserDefinedCalibrationConfig config, List<Recording> calibrationRecordings, List<Recording> sampleRecordings, out List<FailedFormValidationResult> results)
        {
            results = [];
            bool valid = true;

            if (UserSpecifiedInvalidName(config, out FailedFormValidationResult? invalidNameFormWarningMsgData))
            {
                // The null-forgiving operator relies on each check setting a result whenever it
                // returns true.
                results.Add(invalidNameFormWarningMsgData!);
                valid = false;
            }

            if (UserSpecifiedInvalidNanoporeZeta(config, out FailedFormValidationResult? invalidNanoporeZetaCheckFormWarning))
            {
                results.Add(invalidNanoporeZetaCheckFormWarning!);
                valid = false;
            }

            if (UserSpecifiedInvalidParticleZeta(config, out FailedFormValidationResult? invalidParticleZetaCheckFormWarning))
            {
                results.Add(invalidParticleZetaCheckFormWarning!);
                valid = false;
            }

            if (UserSpecifiedInvalidRecordingCount(config, calibrationRecordings, sampleRecordings, out FailedFormValidationResult? invalidRecordingCountFormWarningMsgData))
            {
                results.Add(invalidRecordingCountFormWarningMsgData!);
                valid = false;
            }

            return valid;
        }
    }
}
