/*
 * Builds a ParticleSizeAndZetaCalibrator from one sample recording and four zeta calibration
 * recordings. Size is calibrated as in the concentration path: K comes from the calibration
 * recording whose mean speed is closest to the sample's. For charge, the per-pore speeds of V1P1,
 * V2P1 and V3P1 are paired with their biases to give zero-volt speeds and electrophoretic slopes.
 * These slopes are scaled per mV of zeta using the configured particle and nanopore zetas. The
 * pressures of V1P1 and V1P2 give a speed per unit pressure, which combines with the zero-volt
 * speeds and the sample recording into per-pore pressure speeds for the calibrator.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Projects;
using WellaRia.Services.Recordings;
using WellaRia.Services.Repositories;

namespace WellaRia.Services.Measurements.Calibration
{
    public class SizeAndZetaCalibrationService : ICalibrationService
    {
        private IProjectContext _projectContext;
        private IFullWidthNthMaximumService _fullWidthNthMaximumService;
        /// <summary>
        /// Passed into the slope normalisation and into the calibrator parameters. The calibrator
        /// uses it in the sign correction for negative bias.
        /// </summary>
        private double _nanoporeZeta_mV;
        /// <summary>
        /// Used only to scale the electrophoretic slopes into slopes per mV of zeta.
        /// </summary>
        private double _calibrationParticleZetaMean_mV;

        public SizeAndZetaCalibrationService(IProjectContext projectContext, IFullWidthNthMaximumService fullWidthNthMaximumService, double nanoporeZeta_mV, double calibrationParticleZetaMean_mV)
        {
            _projectContext = projectContext;
            _fullWidthNthMaximumService = fullWidthNthMaximumService;
            _nanoporeZeta_mV = nanoporeZeta_mV;
            _calibrationParticleZetaMean_mV = calibrationParticleZetaMean_mV;
        }

        /// <summary>
        /// Picks the recording with the smallest absolute gap between its mean inverse FWHM and the
        /// target. OrderBy is stable, so ties keep the earlier recording, and an empty measurement
        /// makes First throw.
        /// </summary>
        private Recording _getCalibrationRecordingWithClosestMeanParticleSpeed(IUnitOfWork uow, Measurement measurement, double targetMeanParticleSpeed_inverseMs)
        {
            var recordings = uow.RecordingRepository.GetAllFromMeasurement(measurement);
            var recordingMeanInterArrivalAndRecordingPairs = recordings.Select(r => (r, MeanParticleSpeed_inverseMs: uow.BlockadeRepository.GetMeanFwhmInverseFromRecording(r)));
            var recordingWithClosestMeanInterArrivalToSampleRecordingToChoose = recordingMeanInterArrivalAndRecordingPairs.OrderBy(r => Math.Abs(r.MeanParticleSpeed_inverseMs - targetMeanParticleSpeed_inverseMs)).First();

            return recordingWithClosestMeanInterArrivalToSampleRecordingToChoose.r;
        }

        /// <summary>
        /// K = mean cube root ÷ (diameter / 2). For example, 0.3 ÷ 75 = 0.004 for a 150 nm
        /// calibration particle.
        /// </summary>
        private double _calculateApproximateScaleFactorK(double meanCalCubeRootDiOverI, double knownMeanCalibrationParticleDiameter_nm)
        {
            var knownMeanCalibrationParticleRadius_nm = knownMeanCalibrationParticleDiameter_nm / 2;
            var k = meanCalCubeRootDiOverI / knownMeanCalibrationParticleRadius_nm;

            return k;
        }

        /// <summary>
        /// Returns the exception rather than throwing it, so it can sit on the right side of ?? in
        /// a throw expression.
        /// </summary>
        private static InvalidOperationException _missingZetaRecording(string recordingName)
        {
            return new InvalidOperationException($"The calibration measurement has no {recordingName} recording.");
        }

        public IParticleCalibrator CreateCalibrator(CalibratedMeasurement calibratedMeasurement, Measurement sampleMeasurement, Measurement calibrationMeasurement)
        {
            using var uow = _projectContext.CreateUnitOfWork();

            // Step 1: Get (chose) the sample mean particle speed from sample speeds
            var sampleRecordings = uow.RecordingRepository.GetAllFromMeasurement(sampleMeasurement);
            // Single throws unless the sample measurement has exactly one recording, which matches
            // the one-sample rule the form validator applies for SizeAndZeta.
            var sampleRecording = sampleRecordings.Single();
            // The four lookups run in order V1P1, V2P1, V3P1, V1P2. The first one missing throws
            // InvalidOperationException naming it, and the later ones are not queried.
            var calV1P1Recording = uow.RecordingRepository.GetZetaV1P1FromCalibrationMeasurement(calibrationMeasurement) ?? throw _missingZetaRecording("V1P1");
            var calV2P1Recording = uow.RecordingRepository.GetZetaV2P1FromCalibrationMeasurement(calibrationMeasurement) ?? throw _missingZetaRecording("V2P1");
            var calV3P1Recording = uow.RecordingRepository.GetZetaV3P1FromCalibrationMeasurement(calibrationMeasurement) ?? throw _missingZetaRecording("V3P1");
            var calV1P2Recording = uow.RecordingRepository.GetZetaV1P2FromCalibrationMeasurement(calibrationMeasurement) ?? throw _missingZetaRecording("V1P2");
            // The known particle diameter is read from V1P1 only and used for K and in the
            // parameters.
            double knownMeanCalibrationParticleDiameter_nm = calV1P1Recording.CalibrationParticleDiameter_nm;

            var backgroundMeanFwhm_inverseMs = uow.BlockadeRepository.GetMeanFwhmInverseFromRecording(sampleRecording);
            // The candidates are all recordings of the calibration measurement, not just the four
            // zeta recordings fetched above.
            var chosenCalibrationRecording = _getCalibrationRecordingWithClosestMeanParticleSpeed(uow, calibrationMeasurement, backgroundMeanFwhm_inverseMs);

            // Step 2: Calculate the approximate scale factor K
            var chosenCalibrationRecordingMeanCubeRootDiOverI = uow.BlockadeRepository.GetMeanCubeRootDiOverIFromRecording(chosenCalibrationRecording);
            var approximateScaleFactorK = _calculateApproximateScaleFactorK(chosenCalibrationRecordingMeanCubeRootDiOverI, knownMeanCalibrationParticleDiameter_nm);

            // Per-pore-position mean speeds for the three voltage recordings. The V1P1 speeds are
            // also reused in the pressure pairing below.
            var calV1P1MeanParticleSpeedsPerPore_inverseMsOverPorePosition = uow.BlockadeRepository.GetMeanParticleSpeedsFromZetaCalibrationRecording_inverseMsOverPorePosition(calV1P1Recording);
            var calV2P1MeanParticleSpeedsPerPore_inverseMsOverPorePosition = uow.BlockadeRepository.GetMeanParticleSpeedsFromZetaCalibrationRecording_inverseMsOverPorePosition(calV2P1Recording);
            var calV3P1MeanParticleSpeedsPerPore_inverseMsOverPorePosition = uow.BlockadeRepository.GetMeanParticleSpeedsFromZetaCalibrationRecording_inverseMsOverPorePosition(calV3P1Recording);

            // Each speed set is paired with its own recording's bias, so the argument order must
            // keep the speeds and the biases aligned.
            var calV1P1V2P1V3P1MeanDurationInversesPerPore_inversemsOverMv = _fullWidthNthMaximumService.GetMeanDurationInversesVsVoltsFromRecordingsInMeasurement_inverseMsOverMv(
                calV1P1MeanParticleSpeedsPerPore_inverseMsOverPorePosition,
                calV2P1MeanParticleSpeedsPerPore_inverseMsOverPorePosition,
                calV3P1MeanParticleSpeedsPerPore_inverseMsOverPorePosition,
                calV1P1Recording.RecordingBias,
                calV2P1Recording.RecordingBias,
                calV3P1Recording.RecordingBias
                );

            // Both the zero-volt speeds and the slopes come from the same voltage data. The
            // zero-volt speeds feed the sample pressure speeds, and the slopes are normalised
            // next.
            var calV1P1V2P1V3P1ParticleSpeedsAt0V_inverseMs = _fullWidthNthMaximumService.GetMeanSpeedsAtZeroVolts_inverseMs(calV1P1V2P1V3P1MeanDurationInversesPerPore_inversemsOverMv);
            var calV1P1V2P1V3P1ElectrophoreticSlopes_inverseMsInverseMv = _fullWidthNthMaximumService.GetElectrophoreticSlopes_inverseMsInverseMv(calV1P1V2P1V3P1MeanDurationInversesPerPore_inversemsOverMv);
            // The result is what the calibrator divides each blockade's slopes against to obtain
            // working zeta potentials.
            var calV1P1V2P1V3P1ElectrophoreticSlopesPerZetaMv_inverseMsInversemvSquared = _fullWidthNthMaximumService.GetElectrophoreticSlopesPerZetaMv_inverseMsInverseMvSquared(
                 calV1P1V2P1V3P1ElectrophoreticSlopes_inverseMsInverseMv,
                 _calibrationParticleZetaMean_mV,
                 _nanoporeZeta_mV
                );

            var calV1P2MeanParticleSpeedsPerPore_inverseMsOverPorePosition = uow.BlockadeRepository.GetMeanParticleSpeedsFromZetaCalibrationRecording_inverseMsOverPorePosition(calV1P2Recording).ToArray();
            // Pairs V1P1 and V1P2 speeds with their recording pressures, giving
            // speed-versus-pressure data per pore.
            var calV1P1V1P2MeanDurationInversesPerPore_inversemsOverMv = _fullWidthNthMaximumService.GetMeanDurationInverseVsPressuresFromRecordingsInMeasurement_inverseMsInverseMmh20(
                 calV1P1MeanParticleSpeedsPerPore_inverseMsOverPorePosition,
                 calV1P2MeanParticleSpeedsPerPore_inverseMsOverPorePosition,
                 calV1P1Recording.RecordingPressure,
                 calV1P2Recording.RecordingPressure
                );
            // Reduces the pressure pair to a speed per unit pressure at the V1P1 voltage.
            var calV1P1V1P2CalibrationSpeedPerUnitPressureAtBaseVoltage_inverseMsinverseMmH20 = _fullWidthNthMaximumService.GetSpeedPerUnitPressureAtBaseVoltage_inverseMsInverseMmH20(
                calV1P1V1P2MeanDurationInversesPerPore_inversemsOverMv
            );

            // Combines the sample recording with V1P1's pressure, the per-pressure speed and the
            // zero-volt speeds to estimate the pressure-driven speeds per pore position for the
            // sample.
            var calV4P1ParticleSpeedsPerPoreAtVariablePressure_inverseMs = _fullWidthNthMaximumService.GetSamplePressureSpeeds_inverseMs(
                sampleRecording,
                calV1P1Recording.RecordingPressure,
                calV1P1V1P2CalibrationSpeedPerUnitPressureAtBaseVoltage_inverseMsinverseMmH20,
                calV1P1V2P1V3P1ParticleSpeedsAt0V_inverseMs
            );

            // The sample recording is queried again with Single, which again requires exactly one
            // recording. This is the same recording the calibrator will page through.
            var calibrationParameters = new SizeAndZetaCalibrationParameters(
                calibratedMeasurement,
                sampleMeasurement,
                uow.RecordingRepository.GetAllFromMeasurement(sampleMeasurement).Single(),
                calV4P1ParticleSpeedsPerPoreAtVariablePressure_inverseMs,
                calV1P1V2P1V3P1ElectrophoreticSlopesPerZetaMv_inverseMsInversemvSquared,
                knownMeanCalibrationParticleDiameter_nm,
                _nanoporeZeta_mV,
                approximateScaleFactorK
            );

            // The calibrator shares this service's project context and full-width service but
            // opens its own units of work.
            return new ParticleSizeAndZetaCalibrator(_projectContext, _fullWidthNthMaximumService, calibrationParameters);
        }
    }
}
