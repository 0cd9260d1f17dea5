/*
 * Size-only counterpart of the size-and-zeta calibrator. It turns pages of blockades from one
 * sample recording into Particle results with a diameter and a volume but no charge. Each
 * CalibrateNextBatch call opens a unit of work, fetches the next page ordered by
 * BlockadeStartIndex and advances an internal page counter. The radius and volume formulas match
 * those of the zeta calibrator.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Projects;

namespace WellaRia.Services.Measurements.Calibration
{
    public class ParticleSizeCalibrator : IParticleCalibrator
    {
        private IProjectContext _projectContext;
        private SizeAndConcCalibrationParameters _calibrationParameters;
        /// <summary>
        /// Zero-based page counter, post-incremented on every fetch and never reset.
        /// </summary>
        private int _blockadePageIndex;

        public ParticleSizeCalibrator(IProjectContext projectContext, SizeAndConcCalibrationParameters calibrationParameters)
        {
            _projectContext = projectContext;
            _calibrationParameters = calibrationParameters;
        }

        /// <summary>
        /// Calculates the particle radius using the formula: rp = (di / i)^(1/3) / K
        /// </summary>
        /// <returns>The radius value in nm</returns>
        private double _calculateParticleRadius_nm(double sampleBlockadeDiOverI, double approxScaleFactorK)
        {
            // For example, di/i = 0.001 has a cube root of 0.1, and with K = 0.002 that gives a
            // radius of 50 nm, or a diameter of 100 nm.
            var radius = Math.Pow(sampleBlockadeDiOverI, 1.0 / 3.0) / approxScaleFactorK;
            return radius;
        }

        private double _calculateParticleVolume_nmCubed(double sampleRadius_nm)
        {
            var volume = (4.0 / 3) * Math.PI * Math.Pow(sampleRadius_nm, 3);
            return volume;
        }

        /// <summary>
        /// Builds one Particle per blockade, in input order. A blockade from another recording
        /// throws and discards the batch.
        /// </summary>
        public IReadOnlyList<Particle> _calibrate(IEnumerable<Blockade> sampleBlockades)
        {
            List<Particle> particles = [];

            foreach (var sampleBlockade in sampleBlockades)
            {
                if (sampleBlockade.RecordingId != _calibrationParameters.SampleRecordingToCalibrate.Id)
                    throw new ArgumentException("Sample blockade does not belong to the specified sample recording to calibrate.");

                // The baseline's absolute value is used, so the ratio has the same sign as
                // BlockadeMagnitude.
                double zero_dI_converged = sampleBlockade.BlockadeMagnitude / Math.Abs(sampleBlockade.BaselineSignal);
                var particleRadius_nm = _calculateParticleRadius_nm(zero_dI_converged, _calibrationParameters.ApproxScaleFactorK);
                var particleDiameter_nm = particleRadius_nm * 2;
                var particleVolume_nmCube = _calculateParticleVolume_nmCubed(particleRadius_nm);
                // No charge argument is passed, unlike in the size-and-zeta calibrator.
                var particle = new Particle(_calibrationParameters.CalibratedMeasurement, sampleBlockade, particleDiameter_nm, particleVolume_nmCube);
                particles.Add(particle);
            }

            return particles;
        }

        public int CalibrateNextBatch(int batchSize_blockades, out IReadOnlyList<Particle> particles)
        {
            using var projectUow = _projectContext.CreateUnitOfWork();

            _ = projectUow.MeasurementRepository.GetSampleMeasurementFromCalibratedMeasurement(_calibrationParameters.CalibratedMeasurement);

            // The post-increment means the first call reads page 0 and the next call reads page 1.
            var sampleBlockades = projectUow.BlockadeRepository.GetPageFromRecording(_calibrationParameters.SampleRecordingToCalibrate, _blockadePageIndex++, batchSize_blockades, b => b.BlockadeStartIndex);

            particles = _calibrate(sampleBlockades);

            return particles.Count;
        }
    }
}
