/*
 * Computes the summary statistics for blockades and particles: means, medians, standard
 * deviations, modes, minima, maxima, percentiles, an interquartile range and rates. Each method
 * takes a blockade or particle query and reduces it to a double, a mode interval or a sequence of
 * values. Duration-based statistics also take the sample frequency. Names carry unit suffixes such
 * as _nA, _ms and _inverseMs.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Other.Widgets;

namespace IdsInfrastructure.Services.Repositories.QueryServices;

public interface ISummaryStatsQueryService
{
	/// <summary>
	/// Takes the sample frequency alongside the blockades. So do the duration mean, the duration
	/// standard deviation and the duration mode.
	/// </summary>
	double GetBlockadeFrequency_BlockadesPerSecond(IQueryable<Blockade> blockades, double sampleFrequency_Hz);
	/// <summary>
	/// Takes calibration recordings, sample recordings, calibration blockades and sample blockades
	/// as four separate queries. The caller must keep each recording query paired with the blockade
	/// query from the same side.
	/// </summary>
	double GetSampleConcentration(IQueryable<Recording> calibrationRecordings, IQueryable<Recording> sampleRecordings, IQueryable<Blockade> calibrationBlockades, IQueryable<Blockade> sampleBlockades);
	double GetMeanDiOverI(IQueryable<Blockade> blockades);
	double GetBlockadeMagnitudeStandardDeviation_nA(IQueryable<Blockade> blockades);
	double GetMeanRmsNoise(IQueryable<Blockade> blockades);
	double GetBlockadeMagnitudeMean_nA(IQueryable<Blockade> blockades);
	double GetBlockadeDurationStandardDeviation(IQueryable<Blockade> blockades, double sampleFrequency_Hz);
	double GetBlockadeDurationMean(IQueryable<Blockade> blockades, double sampleFrequency_Hz);
	/// <summary>
	/// The mode methods return a ContinuousModeInterval rather than a double, so each mode is
	/// reported as an interval and not as one value.
	/// </summary>
	ContinuousModeInterval GetBlockadeMagnitudeMode(IQueryable<Blockade> blockades);
	ContinuousModeInterval GetBlockadeDurationMode(IQueryable<Blockade> blockades, double sampleFrequency_Hz);
	ContinuousModeInterval GetParticleDiameterMode(IQueryable<Particle> particles);
	double GetParticleDiamaterStandardDeviation(IQueryable<Particle> particles);
	double GetParticleDiameterMean(IQueryable<Particle> particles);
	double GetParticleDiameterMin(IQueryable<Particle> particles);
	double GetParticleDiameterMax(IQueryable<Particle> particles);
	/// <summary>
	/// Unlike most members here, this returns a still-composable query of two-double tuples instead
	/// of a reduced value.
	/// </summary>
	IQueryable<Tuple<double, double>> GetMeanFullWidthNthMaximumInverses_inverseMsOverPorePosition(IQueryable<Blockade> blockades);
	double GetBlockadeFwqmStandardDeviation_ms(IQueryable<Blockade> blockades);
	double GetBlockadeNoiseStandardDeviation_nA(IQueryable<Blockade> blockades);
	double GetBlockadeNoiseMean_nA(IQueryable<Blockade> blockades);
	double GetBlockadeFwqmMean_ms(IQueryable<Blockade> blockades);
	double GetBlockadeMagnitudeMedian_nA(IQueryable<Blockade> blockades);
	double GetBlockadeFwqmMedian_ms(IQueryable<Blockade> blockades);
	double GetBlockadeNoiseMedian_nA(IQueryable<Blockade> blockades);
	double GetMeanParticleSpeedAtPorePosition_inverseMs(IQueryable<Blockade> blockades, double porePosition);
	double GetBlockadeFwhmMean_ms(IQueryable<Blockade> blockades);
	double GetBlockadeFwhmStandardDeviation_ms(IQueryable<Blockade> blockades);
	ContinuousModeInterval GetBlockadeFwhmMode(IQueryable<Blockade> blockades);
	double GetMeanCubeRootDiOverI(IQueryable<Blockade> blockades);
	double GetParticleZetaMean(IQueryable<Particle> particles);
	double GetParticleZetaStandardDeviation(IQueryable<Particle> particles);
	/// <summary>
	/// Both percentile methods return a sequence of doubles, not a single value.
	/// </summary>
	IEnumerable<double> GetParticleZetaPercentiles(IQueryable<Particle> particles);
	IEnumerable<double> GetParticleDiameterPercentiles(IQueryable<Particle> particles);
	double GetParticleZetaInterquartileRange(IQueryable<Particle> particles);
}
