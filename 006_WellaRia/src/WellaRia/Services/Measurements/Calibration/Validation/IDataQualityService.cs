using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.Entities.Measurements.Validation;
using WellaRia.Entities.Recordings;

namespace WellaRia.Services.Measurements.Calibration.Validation;

/// <summary>
/// Hard and soft checks are separate calls at three levels: a single recording, a group of
/// recordings, and a calibration group paired with a sample group. Each level has its own failure
/// result type. The bool says whether every check at that level passed. calibrationType (voltage
/// and/or pressure) selects which conditions apply. Failures go into a list supplied by the caller
/// rather than a returned one, so the caller owns the list. It decides whether one list gathers the
/// failures from several checks.
/// </summary>
public interface IDataQualityService
{
	/// <summary>
	/// Performs the hard data quality checks on a recording
	/// </summary>
	/// <param name="calibrationType">The type (voltage and/or pressure)</param>
	/// <param name="recording">The recording to inspect</param>
	/// <param name="dataQualityCheckResults">The list of items which failed hard checks</param>
	/// <returns>True if all hard checks passed</returns>
	bool CheckRecordingHardConditions(CalibrationType calibrationType, Recording recording, List<FailedRecordingDataQualityCheckResult> dataQualityCheckResults);

	/// <summary>
	/// Performs the soft data quality checks on a recording
	/// </summary>
	/// <param name="calibrationType">The type (voltage and/or pressure)</param>
	/// <param name="recording">The recording to inspect</param>
	/// <param name="dataQualityCheckResults">The list of items which failed soft checks</param>
	/// <returns>True if all soft checks passed</returns>
	bool CheckRecordingSoftConditions(CalibrationType calibrationType, Recording recording, List<FailedRecordingDataQualityCheckResult> dataQualityCheckResults);

	/// <summary>
	/// Performs the hard data quality checks on a group of recordings
	/// </summary>
	/// <param name="calibrationType">The type (voltage and/or pressure)</param>
	/// <param name="recordings">The recordings to inspect</param>
	/// <param name="dataQualityResults">The list of items which failed hard checks</param>
	/// <returns>True if all hard checks passed</returns>
	bool CheckRecordingGroupHardConditions(CalibrationType calibrationType, List<Recording> recordings, List<FailedRecordingGroupDataQualitycheckResult> dataQualityResults);
	
	/// <summary>
	/// Performs the soft data quality checks on a group of recordings
	/// </summary>
	/// <param name="calibrationType">The type (voltage and/or pressure)</param>
	/// <param name="recordings">The recordings to inspect</param>
	/// <param name="dataQualityResults">The list of items which failed soft checks</param>
	/// <returns>True if all soft checks passed</returns>
	bool CheckRecordingGroupSoftConditions(CalibrationType calibrationType, List<Recording> recordings, List<FailedRecordingGroupDataQualitycheckResult> dataQualityResults);
	
	/// <summary>
	/// Performs the soft data quality checks on a group of sample with calibration recordings
	/// </summary>
	/// <param name="calibrationType">The type (voltage and/or pressure)</param>
	/// <param name="calibrationRecordings">The calibration recordings to inspect</param>
	/// <param name="sampleRecordings">The sample recordings to inspect</param>
	/// <param name="dataQualityCheckResults">The list of items which failed soft checks</param>
	/// <returns>True if all soft checks passed</returns>
	bool CheckRecordingGroupPairSoftConditions(CalibrationType calibrationType, List<Recording> calibrationRecordings, List<Recording> sampleRecordings, List<FailedRecordingGroupPairDataQualityCheckResult> dataQualityCheckResults);
	
	/// <summary>
	/// Performs the hard data quality checks on a group of sample with calibration recordings
	/// </summary>
	/// <param name="calibrationType">The type (voltage and/or pressure)</param>
	/// <param name="calibrationRecordings">The calibration recordings to inspect</param>
	/// <param name="sampleRecordings">The sample recordings to inspect</param>
	/// <param name="dataQualityCheckResults">The list of items which failed hard checks</param>
	/// <returns></returns>
	bool CheckRecordingGroupPairHardConditions(CalibrationType calibrationType, List<Recording> calibrationRecordings, List<Recording> sampleRecordings, List<FailedRecordingGroupPairDataQualityCheckResult> dataQualityCheckResults);
}
