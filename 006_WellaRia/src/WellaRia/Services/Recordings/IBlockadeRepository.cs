using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Other.Widgets;

namespace WellaRia.Services.Recordings;

/// <summary>
/// Repository for blockades
/// </summary>
public interface IBlockadeRepository
{
	void DirectInsert(IEnumerable<Blockade> blockades);
	Blockade Get(object id);
	IEnumerable<Blockade> GetAllFromMeasurementSubset(MeasurementSubset subset);
	/// <summary>
	/// Gets all blockades from the specified recording
	/// </summary>
	List<Blockade> GetAllFromRecording(Recording recording);
	/// <summary>
	/// Gets the number of blockades in a recording
	/// </summary>
	int GetBlockadeCountFromRecording(Recording recording);
	/// <summary>
	/// Gets the number of blockades in a recording associated with the specified measurement that have
	/// been marked as filtered out
	/// </summary>
	int GetUnfilteredBlockadeCountFromRecordingInMeasurement(Recording recording, Measurement measurement);
	/// <summary>
	/// Gets the number of blockades in the specified calibrated measurement
	/// </summary>
	int GetBlockadeCountFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement);
	/// <summary>
	/// Counterpart of the total count above, limited by filter state. The two can differ for the
	/// same calibrated measurement.
	/// </summary>
	int GetUnfilteredBlockadeCountFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement);
	double GetBlockadeDurationMsMeanFromRecording(Recording recording);
	/// <summary>
	/// A mode of a continuous quantity is returned as an interval, not a single number.
	/// </summary>
	ContinuousModeInterval GetBlockadeDurationMsModeFromRecording(Recording recording);
	double GetBlockadeDurationMsSdFromRecording(Recording recording);
	double GetBlockadeFreqFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement);
	double GetBlockadeFreqFromMeasurementSubset(MeasurementSubset subset);
	/// <summary>
	/// Gets the blockade frequency, in Hz, for a recording
	/// </summary>
	double GetBlockadeFreqFromRecording(Recording recording);
	/// <summary>
	/// Retrives the mean magnitude of blockades in a recording in nanoattos
	/// </summary>
	double GetBlockadeMagnitudeMeanFromRecording(Recording recording);
	ContinuousModeInterval GetBlockadeMagnitudeModeNAFromRecording(Recording recording);
	/// <summary>
	/// Retrives the standard deviation of the magnitude of blockades in a recording
	/// </summary>
	double GetBlockadeMagnitudeSdFromRecording(Recording recording);
	/// <summary>
	/// Gets a list of blockade summaries for each page of a recording according to the supplied configuration
	/// </summary>
	/// <param name="recording">The recording to get blockade summaries from</param>
	/// <param name="blockadeSummaryConfiguration">Defines how the blockades will be grouped</param>
	/// <returns></returns>
	IEnumerable<BlockadeSummary> GetBlockadeSummariesFromRecording(Recording recording, BlockadeSummaryConfiguration blockadeSummaryConfiguration);
	/// <summary>
	/// A gradient needs at least two recordings at different pressures.
	/// </summary>
	double GetGradientOfBlockadeRateVsPressureFromRecordings(IEnumerable<Recording> recordings);
	/// <summary>
	/// Retrives a query which contains all blockade count data
	/// </summary>
	/// <param name="calibratedMeasurement">Identifies the group of recordings to get data from</param>
	/// <param name="histogramConfiguration">Defines the histogrammed property and its bins</param>
	/// <returns></returns>
	GraphPoints GetHistogramDataFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement, HistogramConfiguration histogramConfiguration);
	GraphPoints GetHistogramDataFromMeasurementSubset(MeasurementSubset measurementSubset, HistogramConfiguration histogramConfiguration);
	GraphPoints GetHistogramDataFromRecording(Recording recording, HistogramConfiguration histogramConfiguration);
	/// <summary>
	/// Nullable, so an estimate may be unavailable and callers must handle null.
	/// </summary>
	AutomaticBinSizeEstimate? GetAutomaticHistogramBinSizeFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement, HistogramConfiguration histogramConfiguration);
	AutomaticBinSizeEstimate? GetAutomaticHistogramBinSizeFromMeasurementSubset(MeasurementSubset measurementSubset, HistogramConfiguration histogramConfiguration);
	AutomaticBinSizeEstimate? GetAutomaticHistogramBinSizeFromRecording(Recording recording, HistogramConfiguration histogramConfiguration);
	Blockade GetLatestBlockade();
	double GetRSquareOfBlockadeRateVsPressureFromRecordings(IEnumerable<Recording> recordings);
	/// <summary>
	/// porePosition selects which pore position's speeds are taken against voltage.
	/// </summary>
	double GetRSquareOfParticleSpeedVsVoltageAtPorePositionFromRecordings(IEnumerable<Recording> recordings, double porePosition);
	GraphPoints GetScatterPlotDataFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement, ScatterPlotConfiguration scatterPlotConfiguration);
	GraphPoints GetScatterPlotDataFromMeasurementSubset(MeasurementSubset measurementSubset, ScatterPlotConfiguration scatterPlotConfiguration);
	GraphPoints GetScatterPlotDataFromRecording(Recording recording, ScatterPlotConfiguration scatterPlotConfiguration);
	/// <summary>
	/// Removes the blockades only. The recording is not passed to any delete here.
	/// </summary>
	void RemoveBlockadesFromRecording(Recording recording);
	double GetMeanRMSNoiseAccrossBlockadesInRecording(Recording recording);
	/// <summary>
	/// Pages are cut after ordering by the expression. A given pageIndex therefore names the same
	/// blockades only under the same ordering.
	/// </summary>
	IEnumerable<Blockade> GetPageFromRecording(Recording recording, int pageIndex, int pageSize, System.Linq.Expressions.Expression<Func<Blockade, double>> orderByExpression);
	double GetMeanCubeRootDiOverIFromRecording(Recording recording);
	/// <summary>
	/// Returns a list of item1=voltage, item2 = the particle speed over mobility at that voltage
	/// </summary>
	/// <param name="recording"></param>
	/// <returns></returns>
	Tuple<double, double>[] GetMeanParticleSpeedsFromZetaCalibrationRecording_inverseMsOverPorePosition(Recording recording);
	/// <summary>
	/// A mean of inverses differs from the inverse of a mean. Widths 1 and 3 ms give (1 + 0.333) /
	/// 2 = 0.667, against 1 / 2 = 0.5.
	/// </summary>
	double GetMeanFwhmInverseFromRecording(Recording recording);
	double GetMeanFwhmFromRecording(Recording recording);
	double GetStandardDeviationFwhmFromRecording(Recording recording);
	ContinuousModeInterval GetBlockadeFwhmModeFromRecording(Recording recording);
}
