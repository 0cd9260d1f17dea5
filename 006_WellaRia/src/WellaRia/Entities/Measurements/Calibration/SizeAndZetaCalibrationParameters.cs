/*
 * Immutable bundle of inputs for a size-and-zeta calibration. It holds the target calibrated
 * measurement, the sample measurement and recording, a speed array and a slope array, the
 * calibration particle diameter, the nanopore zeta and an approximate scale factor K. Properties
 * are get-only and are set once by the constructor.
 */
namespace WellaRia.Entities.Measurements.Calibration;

public class SizeAndZetaCalibrationParameters
{
    public CalibratedMeasurement CalibratedMeasurement { get; }
    public Measurement SampleMeasurement { get; }
    public Recordings.Recording SampleRecordingToCalibrate { get; }
    /// <summary>
    /// Arrays are stored by reference, not copied, so later changes made by the caller show through
    /// here. The constructor does not check for null or for matching lengths.
    /// </summary>
    public double[] SamplePressureSpeedsAtPorePositions_inverseMs { get; }
    public double[] CalibrationElectrophoreticSlopesPerZetaMv_inverseMsInverseMvSquared { get; }
    public double CalibrationParticleDiameter_nm { get; }
    public double NanoporeZeta_mv { get; }
    public double ApproxScaleFactorK { get; }
    public SizeAndZetaCalibrationParameters(CalibratedMeasurement calibratedMeasurement, Measurement sampleMeasurement, Recordings.Recording sampleRecordingToCalibrate, double[] samplePressureSpeedsAtPorePositions_inverseMs, double[] calibrationElectrophoreticSlopesPerZetaMv_inverseMsInverseMvSquared, double calibrationParticleDiameter_nm, double nanoporeZeta_mv, double approxScaleFactorK)
    {
        this.CalibratedMeasurement = calibratedMeasurement;
        SampleMeasurement = sampleMeasurement;
        SampleRecordingToCalibrate = sampleRecordingToCalibrate;
        SamplePressureSpeedsAtPorePositions_inverseMs = samplePressureSpeedsAtPorePositions_inverseMs;
        CalibrationElectrophoreticSlopesPerZetaMv_inverseMsInverseMvSquared = calibrationElectrophoreticSlopesPerZetaMv_inverseMsInverseMvSquared;
        CalibrationParticleDiameter_nm = calibrationParticleDiameter_nm;
        NanoporeZeta_mv = nanoporeZeta_mv;
        ApproxScaleFactorK = approxScaleFactorK;
    }
}
