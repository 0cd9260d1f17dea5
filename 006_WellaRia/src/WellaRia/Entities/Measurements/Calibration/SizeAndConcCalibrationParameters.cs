/*
 * Immutable bundle of inputs for a size-and-concentration calibration: the target calibrated
 * measurement, the sample recording to calibrate, the known mean calibration particle radius and
 * an approximate scale factor K. The constructor stores every value as passed, with no null or
 * range checks.
 */
namespace WellaRia.Entities.Measurements.Calibration;

public class SizeAndConcCalibrationParameters
{
    public CalibratedMeasurement CalibratedMeasurement { get; }
    public Recordings.Recording SampleRecordingToCalibrate { get; }
    public double KnownMeanCalParticleRadius_nM { get; }
    public double ApproxScaleFactorK { get; }

    public SizeAndConcCalibrationParameters(CalibratedMeasurement calibratedMeasurement, Recordings.Recording sampleRecordingToCalibrate, double knownMeanCalParticleRadius_nM, double approxScaleFactorK)
    {
        this.CalibratedMeasurement = calibratedMeasurement;
        SampleRecordingToCalibrate = sampleRecordingToCalibrate;
        KnownMeanCalParticleRadius_nM = knownMeanCalParticleRadius_nM;
        ApproxScaleFactorK = approxScaleFactorK;
    }
}
