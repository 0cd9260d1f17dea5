using WellaRia.Entities.Measurements;

namespace WellaRia.Services.Measurements.Calibration;

/// <summary>
/// Each call pulls one batch from each recording. The returned count covers sample and calibration
/// blockades together, so it can reach twice the batch size.
/// </summary>
public interface IParticleCalibrator
{
	/// <summary>
	/// Fetches data from sample and calibration recordings, then yields a list of particles
	/// </summary>
	/// <param name="batchSize_blockades">The number of blockades to fetch from each recording</param>
	/// <param name="particles">Set to the list of particles</param>
	/// <returns>The total number of blockades obtaines for both measurements</returns>
	int CalibrateNextBatch(int batchSize_blockades, out IReadOnlyList<Particle> particles);
}
