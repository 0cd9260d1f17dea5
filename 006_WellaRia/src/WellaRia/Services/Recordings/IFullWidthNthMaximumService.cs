using WellaRia.Entities.Recordings;

namespace WellaRia.Services.Recordings;

/// <summary>
/// Speeds are inverse durations in 1/ms. Most arrays carry one value per experiment in a fixed
/// order, so arrays passed from one method to another must keep that order and length.
/// </summary>
public interface IFullWidthNthMaximumService
{
	/// <summary>
	/// Returns an array of doubles where each (the nth) element is that for the nth input voltage.
	/// </summary>
	double[] GetBlockadeChargeSpeedOverVoltageSlopes_inverseMsInverseMv(
		Blockade blockade,
		double recordingBias_mv,
		double[] samplePressureSpeeds_inverseMs);

	/// <summary>
	/// Where j is input experiment. The array we produce (k) is in each case a value for that experiment.
	/// </summary>
	/// <param name="blockadeChargeConvectionVsVoltageSlopes_inverseMsInverseMv"></param>
	/// <param name="electrophoreticSlopesPerZetaMv_inverseMsInverseMvSquared"></param>
	/// <param name="nanoporeZeta_mv"></param>
	/// <returns></returns>
	double[] GetBlockadeWorkingZetaPotentials_mv(
		double[] blockadeChargeConvectionVsVoltageSlopes_inverseMsInverseMv,
		double[] electrophoreticSlopesPerZetaMv_inverseMsInverseMvSquared,
		double nanoporeZeta_mv);

	/// <summary>
	/// Rate of change of 1/speed with pressure at base voltage (1V)
	/// </summary>
	/// <param name="meanInverseDurationsVsPressures_inverseMsOverMmh20"></param>
	/// <returns>Array index corresponded to experiment</returns>
	double[] GetSpeedPerUnitPressureAtBaseVoltage_inverseMsInverseMmH20(Tuple<double, double>[][] meanInverseDurationsVsPressures_inverseMsOverMmh20);

	/// <summary>
	/// Returns array of speeds. One per experiment.
	/// </summary>
	double[] GetSpeedsFromBlockade_inverseMs(Blockade blockade);

	/// <summary>
	/// The output unit gains an extra inverse mV, so each slope is scaled by a quantity in mV built
	/// from the two zeta values.
	/// </summary>
	double[] GetElectrophoreticSlopesPerZetaMv_inverseMsInverseMvSquared(double[] electrophoreticSlopes_inverseMsInverseMv, double calibrationParticleZeta_mV, double nanoporeZeta_mV);
	/// <summary>
	/// Reads the same per-experiment inverse duration versus voltage series as the method below,
	/// yielding the slope.
	/// </summary>
	double[] GetElectrophoreticSlopes_inverseMsInverseMv(Tuple<double, double>[][] meanInverseDurationsVsVoltsFrom_inverseMsOverMv);
	/// <summary>
	/// The speed at zero volts, which is the intercept of the series used for the slopes above.
	/// </summary>
	double[] GetMeanSpeedsAtZeroVolts_inverseMs(Tuple<double, double>[][] meanInverseDurationsVsVoltsFrom_inverseMsOverMv);

	/// <summary>
	/// Returns a two dimensional array where, in data for one voltage ordered by pore position.
	/// Dimension 0 (index 0) is for each the four experiments in order.
	/// Dimension 1 (index 1) is for each voltage in order.
	/// </summary>
	/// <param name="v1p1MeanInverseDuartions_ms"></param>
	/// <param name="v2p1MeanInverseDuartions_ms"></param>
	/// <param name="v3p1MeanInverseDuartions_ms"></param>
	/// <param name="v1P1RecordingBias_mv"></param>
	/// <param name="v2P1RecordingBias_mv"></param>
	/// <param name="v3P1RecordingBias_mv"></param>
	/// <returns></returns>
	Tuple<double, double>[][] GetMeanDurationInversesVsVoltsFromRecordingsInMeasurement_inverseMsOverMv(
		Tuple<double, double>[] v1p1MeanInverseDuartions_ms,
		Tuple<double, double>[] v2p1MeanInverseDuartions_ms,
		Tuple<double, double>[] v3p1MeanInverseDuartions_ms,
		double v1P1RecordingBias_mv,
		double v2P1RecordingBias_mv,
		double v3P1RecordingBias_mv);

	/// <summary>
	/// Returns a two dimensional array where, in data for one pressure, first dimension is each pore position
	/// in order. Second dimension is each pressure.
	/// </summary>
	/// <param name="v1p1MeanInverseDuartions_inverseMsOverPorePosition"></param>
	/// <param name="v1p2MeanInverseDuartions_inverseMsOverPorePosition"></param>
	/// <param name="v1P1Pressure_Pa"></param>
	/// <param name="v1P2Pressure_Pa"></param>
	/// <returns></returns>
	Tuple<double, double>[][] GetMeanDurationInverseVsPressuresFromRecordingsInMeasurement_inverseMsInverseMmh20(
		Tuple<double, double>[] v1p1MeanInverseDuartions_inverseMsOverPorePosition,
		Tuple<double, double>[] v1p2MeanInverseDuartions_inverseMsOverPorePosition,
		double v1P1Pressure_Pa,
		double v1P2Pressure_Pa);

	/// <summary>
	/// Returns an array where each element (nth) is a speed (so 1/t harmonic mean) for the nth pore position in ascending order.
	/// </summary>
	/// <param name="sampleRecording"></param>
	/// <param name="baseCalibrationPressure_Pa"></param>
	/// <param name="speedPerUnitPressureAtBaseVoltages_inverseMsInverseMmh20"></param>
	/// <param name="meanSpeedsAtZeroVolts_inverseMs"></param>
	/// <returns></returns>
	double[] GetSamplePressureSpeeds_inverseMs(Recording sampleRecording, double baseCalibrationPressure_Pa, double[] speedPerUnitPressureAtBaseVoltages_inverseMsInverseMmh20, double[] meanSpeedsAtZeroVolts_inverseMs);
}
