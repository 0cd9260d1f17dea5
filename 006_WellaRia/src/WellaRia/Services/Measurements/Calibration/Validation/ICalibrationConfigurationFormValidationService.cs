using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.Entities.Recordings;

namespace WellaRia.Services.Measurements.Calibration.Validation;

/// <summary>
/// ConfigValid reports failures through a list of results. Each UserSpecified check reports at most
/// one result, which is null when there is nothing extra to say. The recording count rule depends
/// on the kind of configuration. A Measured configuration needs exactly one recording per
/// voltage/pressure combination. A user specified configuration must have both recording lists
/// empty. The name and zeta checks apply to Measured configurations.
/// </summary>
public interface ICalibrationConfigurationFormValidationService
{
	/// <summary>
	/// Validates the configuration as for form data, returning a list of errors
	/// </summary>
	/// <param name="config"></param>
	/// <param name="calibrationRecordings"></param>
	/// <param name="sampleRecordings"></param>
	/// <param name="results">A list of results, where each item is an error</param>
	/// <returns>True for a successful validation</returns>
	bool ConfigValid(IUserDefinedCalibrationConfig config,
		List<Recording> calibrationRecordings,
		List<Recording> sampleRecordings,
		out List<FailedFormValidationResult> results);

	/// <summary>
	/// Checkes the recording counts in the configuration. For a Measured configuration there must be one recording for each
	/// of the various voltage/pressure combinations. For a user specified configuration the recordings lists must be empty
	/// </summary>
	/// <param name="config"></param>
	/// <param name="userSelectedCalibrationRecordings"></param>
	/// <param name="userSelectedSampleRecordings"></param>
	/// <param name="result">If null, there is no additional information otherwise gives information about why the check failed</param>
	/// <returns>True if the counts are valid</returns>
	bool UserSpecifiedInvalidRecordingCount(IUserDefinedCalibrationConfig config, List<Recording> userSelectedCalibrationRecordings, List<Recording> userSelectedSampleRecordings, out FailedFormValidationResult result);

	/// <summary>
	/// For Measured calibration configurations checks that the name of the calibration is valid
	/// </summary>
	/// <param name="config"></param>
	/// <param name="result">If null, there is no additional information otherwise gives information about why the check failed</param>
	/// <returns></returns>
	bool UserSpecifiedInvalidName(IUserDefinedCalibrationConfig config, out FailedFormValidationResult result);

	/// <summary>
	/// Checks that the user defined nanopore zeta for a measured calibration configuration is valid
	/// </summary>
	/// <param name="config"></param>
	/// <param name="result">If null, there is no additional information otherwise gives information about why the check failed</param>
	/// <returns></returns>
	bool UserSpecifiedInvalidNanoporeZeta(IUserDefinedCalibrationConfig config, out FailedFormValidationResult result);

	/// <summary>
	/// Checks that the calibration particle zeta for a measured calibration configuration is valid
	/// </summary>
	/// <param name="config"></param>
	/// <param name="result">If null, there is no additional information otherwise gives information about why the check failed</param>
	/// <returns></returns>
	bool UserSpecifiedInvalidParticleZeta(IUserDefinedCalibrationConfig config, out FailedFormValidationResult result);
}
