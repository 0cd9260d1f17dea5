/*
 * Builds a ParticleSizeCalibrator for size-and-concentration calibration. The sample recording
 * with the lowest pressure supplies a mean inverse FWHM, which serves as the target particle
 * speed. The calibration recording whose mean speed is closest to that target is chosen. Scale
 * factor K then comes from that recording's mean cube root of di/I and its known particle
 * diameter. All repository reads share one unit of work, which is disposed when CreateCalibrator
 * returns.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;

namespace WellaRia.Services.Measurements.Calibration
{
    public class SizeAndConcentrationCalibrationService : ICalibrationService
    {
        private IProjectContext _projectContext;
        public SizeAndConcentrationCalibrationService(IProjectContext projectContext)
        {
            _projectContext = projectContext;
        }

        /// <summary>
        /// Queries the mean inverse FWHM for every recording in the measurement and returns the one
        /// with the smallest absolute difference from the target. OrderBy is stable, so on a tie
        /// the earlier recording wins. First throws if the measurement has no recordings.
        /// </summary>
        private Recording _getCalibrationRecordingWithClosestMeanParticleSpeed(IUnitOfWork uow, Measurement measurement, double targetMeanParticleSpeed_inverseMs)
        {
            var recordings = uow.RecordingRepository.GetAllFromMeasurement(measurement);
            var recordingMeanInterArrivalAndRecordingPairs = recordings.Select(r => (r, MeanParticleSpeed_inverseMs: uow.BlockadeRepository.GetMeanFwhmInverseFromRecording(r)));
            var recordingWithClosestMeanInterArrivalToSampleRecordingToChoose = recordingMeanInterArrivalAndRecordingPairs.OrderBy(r => Math.Abs(r.MeanParticleSpeed_inverseMs - targetMeanParticleSpeed_inverseMs)).First();

            return recordingWithClosestMeanInterArrivalToSampleRecordingToChoose.r;
        }

        /// <summary>
        /// K = mean cube root ÷ (diameter / 2). For example, 0.2 ÷ (100 / 2) = 0.004, which the
        /// calibrator later reverses as radius = cube root ÷ K.
        /// </summary>
        private double _calculateApproximateScaleFactorK(double meanCalCubeRootDiOverI, double knownMeanCalibrationParticleDiameter_nm)
        {
            var knownMeanCalibrationParticleRadius_nm = knownMeanCalibrationParticleDiameter_nm / 2;
            var k = meanCalCubeRootDiOverI / knownMeanCalibrationParticleRadius_nm;

            return k;
        }

        public IParticleCalibrator CreateCalibrator(CalibratedMeasurement calibratedMeasurement, Measurement sampleMeasurement, Measurement calibrationMeasurement)
        {
            using var uow = _projectContext.CreateUnitOfWork();

            // Step 1: Get (chose) the sample mean particle speed from sample speeds
            var sampleRecordings = uow.RecordingRepository.GetAllFromMeasurement(sampleMeasurement);
            // First throws when the sample measurement has no recordings. When pressures are
            // equal, the earliest recording is kept.
            var lowestPressureSampleRecording = sampleRecordings.OrderBy(r => r.RecordingPressure).First();
            var sampleRecordingMeanFwhm_inverseMs = uow.BlockadeRepository.GetMeanFwhmInverseFromRecording(lowestPressureSampleRecording);
            var chosenCalibrationRecording = _getCalibrationRecordingWithClosestMeanParticleSpeed(uow, calibrationMeasurement, sampleRecordingMeanFwhm_inverseMs);

            // Step 2: Calculate the approximate scale factor K
            var chosenCalibrationRecordingMeanCubeRootDiOverI = uow.BlockadeRepository.GetMeanCubeRootDiOverIFromRecording(chosenCalibrationRecording);
            // The radius is what goes into the parameters, while K is computed from the diameter,
            // which is halved inside the helper.
            var knownMeanCalibrationParticleRadius_nm = chosenCalibrationRecording.CalibrationParticleDiameter_nm / 2;
            var knownMeanCalibrationParticleDiameter_nm = chosenCalibrationRecording.CalibrationParticleDiameter_nm;
            var approximateScaleFactorK = _calculateApproximateScaleFactorK(chosenCalibrationRecordingMeanCubeRootDiOverI, knownMeanCalibrationParticleDiameter_nm);

            // The lowest-pressure sample recording is the only recording the resulting calibrator
            // pages through.
            var calibrationParameters = new SizeAndConcCalibrationParameters(calibratedMeasurement, lowestPressureSampleRecording, knownMeanCalibrationParticleRadius_nm, approximateScaleFactorK);

            return new ParticleSizeCalibrator(_projectContext, calibrationParameters);
        }
    }
}
