/*
 * Turns blockades from one sample recording into Particle results that carry a diameter, a volume
 * and a zeta charge. All inputs come from a SizeAndZetaCalibrationParameters object built
 * beforehand. Each CalibrateNextBatch call opens its own unit of work and fetches the next page of
 * blockades ordered by BlockadeStartIndex. It then advances a page counter, so repeated calls walk
 * through the recording. Size comes from the cube root of blockade magnitude over baseline,
 * divided by K. Zeta comes from per-blockade working zeta potentials computed by the full-width
 * service.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Projects;
using WellaRia.Services.Recordings;

namespace WellaRia.Services.Measurements.Calibration
{
    public class ParticleSizeAndZetaCalibrator : IParticleCalibrator
    {
        private IProjectContext _projectContext;
        private IFullWidthNthMaximumService _fullWidthNthMaximumService;
        private SizeAndZetaCalibrationParameters _calibrationParameters;
        /// <summary>
        /// Zero-based page counter, incremented after every fetch and never reset. An instance
        /// therefore makes a single forward pass through the recording.
        /// </summary>
        private int _blockadePageIndex;

        public ParticleSizeAndZetaCalibrator(IProjectContext projectContext, IFullWidthNthMaximumService fullWidthNthMaximumService, SizeAndZetaCalibrationParameters calibrationParameters)
        {
            _projectContext = projectContext;
            _fullWidthNthMaximumService = fullWidthNthMaximumService;
            _calibrationParameters = calibrationParameters;
        }

        /// <summary>
        /// Calculates the particle radius using the formula: rp = (di / i)^(1/3) / K
        /// </summary>
        /// <returns>The radius value in nm</returns>
        private double _calculateParticleRadius_nm(double sampleBlockadeDiOverI, double approxScaleFactorK)
        {
            // Inverts the K calibration. For example, di/i = 0.008 has a cube root of 0.2, and
            // with K = 0.004 that gives a radius of 50 nm.
            var radius = Math.Pow(sampleBlockadeDiOverI, 1.0 / 3.0) / approxScaleFactorK;
            return radius;
        }

        private double _calculateParticleVolume_nmCubed(double sampleRadius_nm)
        {
            // Uses 4.0 / 3 so the division is done in double. For r = 50 nm the result is about
            // 523,599 nm³.
            var volume = (4.0 / 3) * Math.PI * Math.Pow(sampleRadius_nm, 3);
            return volume;
        }

        private IReadOnlyList<Particle> _calibrate(IEnumerable<Blockade> sampleBlockades)
        {
            List<Particle> particles = [];

            foreach (var sampleBlockade in sampleBlockades)
            {
                // A blockade from any other recording throws ArgumentException, and the whole
                // batch is discarded with no partial result.
                if (sampleBlockade.RecordingId != _calibrationParameters.SampleRecordingToCalibrate.Id)
                    throw new ArgumentException("Sample blockade does not belong to the specified sample recording to calibrate.");

                // The bias is passed as its magnitude. Its sign is applied afterwards, in the
                // particle zeta step below.
                var blockadeChargeSpeedOverVoltageSlopes_inverseMsInverseMv = _fullWidthNthMaximumService.GetBlockadeChargeSpeedOverVoltageSlopes_inverseMsInverseMv(sampleBlockade, Math.Abs(_calibrationParameters.SampleRecordingToCalibrate.RecordingBias), _calibrationParameters.SamplePressureSpeedsAtPorePositions_inverseMs);
                var sampleBlockadeZetaPotentials = _fullWidthNthMaximumService.GetBlockadeWorkingZetaPotentials_mv(blockadeChargeSpeedOverVoltageSlopes_inverseMsInverseMv, _calibrationParameters.CalibrationElectrophoreticSlopesPerZetaMv_inverseMsInverseMvSquared, _calibrationParameters.NanoporeZeta_mv);

                // Skip(3) drops the first three working zeta values before averaging; Average
                // throws InvalidOperationException if three or fewer remain. For negative bias the
                // mean is negated and twice the nanopore zeta added, e.g. mean 5 mV with nanopore
                // -11 mV gives -5 + (-22) = -27 mV.
                var particleZeta = _calibrationParameters.SampleRecordingToCalibrate.RecordingBias < 0 ?
                    -1 * sampleBlockadeZetaPotentials.Skip(3).Average() + 2 * _calibrationParameters.NanoporeZeta_mv :
                    sampleBlockadeZetaPotentials.Skip(3).Average();

                // Abs on the baseline makes the sign of the ratio follow BlockadeMagnitude alone.
                double zero_dI_converged = sampleBlockade.BlockadeMagnitude / Math.Abs(sampleBlockade.BaselineSignal);
                var particleRadius_nm = _calculateParticleRadius_nm(zero_dI_converged, _calibrationParameters.ApproxScaleFactorK);
                var particleDiameter_nm = particleRadius_nm * 2;
                var particleVolume_nmCube = _calculateParticleVolume_nmCubed(particleRadius_nm);

                particles.Add(new Particle(_calibrationParameters.CalibratedMeasurement, sampleBlockade, particleDiameter_nm, particleVolume_nmCube, charge_mV: particleZeta));
            }

            return particles;
        }

        /// <summary>
        /// Returns this batch's particle count. The page index advances even when the page comes
        /// back empty.
        /// </summary>
        public int CalibrateNextBatch(int batchSize_blockades, out IReadOnlyList<Particle> particles)
        {
            // _calibrate runs before this using scope ends, so the blockades are consumed while
            // the unit of work is still open.
            using var projectUow = _projectContext.CreateUnitOfWork();

            var sampleBlockades = projectUow.BlockadeRepository.GetPageFromRecording(_calibrationParameters.SampleRecordingToCalibrate, _blockadePageIndex++, batchSize_blockades, b => b.BlockadeStartIndex);

            particles = _calibrate(sampleBlockades);

            return particles.Count;
        }
}
}
