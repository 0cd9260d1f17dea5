/*
 * Hard pass/fail conditions shared by calibration data-quality checks, applied to a single
 * recording, to one recording group, or to a calibration group paired with a sample group. Each
 * method returns true with failMessage set to null, or false with a user-facing message. Group
 * methods first run the shared precondition check from DataQualityCheckPreconditionsService, then
 * use First() as the reference value; First() throws on an empty list. All comparisons use exact
 * == with no tolerance.
 */
using WellaRia.Entities.Recordings;
using WellaRia.Services.Measurements.Calibration.Validation;

namespace WellaRia.Entities.Measurements.Calibration.Validation;

public class SharedHardConditionsService
{

    /// <summary>
    /// Passes when the absolute bias exceeds 0.0001, so 5 and -5 both pass while 0.00005 fails; the
    /// sign is ignored.
    /// </summary>
    public bool VoltageNonZero(Recording recording, out string failMessage)
    {
        // The out parameter must be assigned on every return path, so it is set to null up front;
        // null! suppresses the nullable warning.
        failMessage = null!;
        if (Math.Abs(recording.RecordingBias) > 0.0001)
            return true;

        failMessage = "The applied voltage cannot be 0 mV.";
        return false;
    }
    public bool DilutionMatchesWithinRecordingGroup(List<Recording> recordingGroup, out string failMessage)
    {
        DataQualityCheckPreconditionsService.Shared_AssertRecordingGroupContainsAtLeastOneRecording(recordingGroup);
        failMessage = null!;
        // Every recording is compared with the first, so dilutions [2, 2, 2] pass and [2, 2, 4]
        // fail.
        if (recordingGroup.All(r => r.DilutionFactor == recordingGroup.First().DilutionFactor))
            return true;

        failMessage = "All recordings must have the same dilution.";
        return false;
    }
    public bool CalibrationParticleConcentrationMatchesWithinRecordingGroup(List<Recording> recordingGroup, out string failMessage)
    {
        DataQualityCheckPreconditionsService.Shared_AssertRecordingGroupContainsAtLeastOneRecording(recordingGroup);
        failMessage = null!;
        // The concentration and diameter checks return the same failure text, so the message alone
        // does not say which property differed.
        if (recordingGroup.All(r => r.CalibrationRawConcentration_pPerMl == recordingGroup.First().CalibrationRawConcentration_pPerMl))
            return true;

        failMessage = "All recordings must use the same calibration particles.";
        return false;
    }
    public bool CalibrationParticleDiameterMatchesWithinRecordingGroup(List<Recording> recordingGroup, out string failMessage)
    {
        DataQualityCheckPreconditionsService.Shared_AssertRecordingGroupContainsAtLeastOneRecording(recordingGroup);
        failMessage = null!;
        if (recordingGroup.All(r => r.CalibrationParticleDiameter_nm == recordingGroup.First().CalibrationParticleDiameter_nm))
            return true;

        failMessage = "All recordings must use the same calibration particles.";
        return false;
    }
    public bool SamplingFrequencyMatchesBetweenRecordingGroups(List<Recording> calibrationRecordingGroup, List<Recording> sampleRecordingGroup, out string failMessage)
    {
        DataQualityCheckPreconditionsService.Shared_AssertRecordingGroupPairsContainAtLeastOneRecording(calibrationRecordingGroup, sampleRecordingGroup);
        failMessage = null!;
        // Despite the name, this is a bool: true when every calibration recording has the same
        // rate as the first calibration recording.
        var firstCalibrationFrequency = calibrationRecordingGroup.All(r => r.SampleFrequency_Hz == calibrationRecordingGroup.First().SampleFrequency_Hz);
        var firstSampleFrequency = sampleRecordingGroup.All(r => r.SampleFrequency_Hz == sampleRecordingGroup.First().SampleFrequency_Hz);
        // Together with the two within-group checks, equal first elements mean that all recordings
        // in both groups share one rate. For example, calibration [10000, 10000] with sample
        // [10000, 20000] fails the sample check.
        var sameFrequency = calibrationRecordingGroup.First().SampleFrequency_Hz == sampleRecordingGroup.First().SampleFrequency_Hz;

        if (firstCalibrationFrequency && firstSampleFrequency && sameFrequency)
            return true;

        failMessage = "All recordings must use the same sample rate.";
        return false;
    }
    public bool NanoporeMatchesBetweenRecordingGroups(List<Recording> calibrationRecordingGroup, List<Recording> sampleRecordingGroup, out string failMessage)
    {
        DataQualityCheckPreconditionsService.Shared_AssertRecordingGroupPairsContainAtLeastOneRecording(calibrationRecordingGroup, sampleRecordingGroup);

        failMessage = null!;
        var firstCalibrationNanoporeId = calibrationRecordingGroup.All(r => r.NanoporeId == calibrationRecordingGroup.First().NanoporeId);
        var firstSampleNanoporeId = sampleRecordingGroup.All(r => r.NanoporeId == sampleRecordingGroup.First().NanoporeId);
        var sameNanoporeId = calibrationRecordingGroup.First().NanoporeId == sampleRecordingGroup.First().NanoporeId;

        if (firstCalibrationNanoporeId && firstSampleNanoporeId && sameNanoporeId)
            return true;

        // The message depends only on the device type of the first calibration recording; this
        // method does not check whether the other recordings share that type.
        failMessage = DataQualityCheckMessageService.GetNanoporeIdMessage(calibrationRecordingGroup.First().DeviceType);
        return false;
    }
    public bool InstrumentTypeMatchesBetweenRecordingGroups(List<Recording> calibrationRecordingGroup, List<Recording> sampleRecordingGroup, out string failMessage)
    {
        DataQualityCheckPreconditionsService.Shared_AssertRecordingGroupPairsContainAtLeastOneRecording(calibrationRecordingGroup, sampleRecordingGroup);
        failMessage = null!;

        var allSameCalibrationDeviceType = calibrationRecordingGroup.All(r => r.DeviceType == calibrationRecordingGroup.First().DeviceType);
        var allSameSampleDeviceType = sampleRecordingGroup.All(r => r.DeviceType == sampleRecordingGroup.First().DeviceType);
        // Same three-part pattern as the rate and nanopore checks: uniform within each group, then
        // the first calibration recording matched against the first sample recording.
        var sameTypeAcrossCalibrationAndSample = calibrationRecordingGroup.First().DeviceType == sampleRecordingGroup.First().DeviceType;

        if (allSameCalibrationDeviceType
            && allSameSampleDeviceType
            && sameTypeAcrossCalibrationAndSample)
            return true;

        failMessage = "All recordings must be from the same instrument type.";
        return false;
    }
    public bool StretchMatchesBetweenRecordingGroups(List<Recording> calibrationRecordingGroup, List<Recording> sampleRecordingGroup, out string failMessage)
    {
        DataQualityCheckPreconditionsService.Shared_AssertRecordingGroupPairsContainAtLeastOneRecording(calibrationRecordingGroup, sampleRecordingGroup);
        failMessage = null!;

        // Compares every pair instead of comparing against the first element, so the cost grows
        // with the square of the group size. Two groups of 10 recordings give 100 comparisons for
        // each of the three checks.
        var calibrationStretchIdentical = calibrationRecordingGroup.All(rOuter => calibrationRecordingGroup.All(rInner => rOuter.RecordingStretch == rInner.RecordingStretch));
        var sampleStretchIdentical = sampleRecordingGroup.All(rOuter => sampleRecordingGroup.All(rInner => rOuter.RecordingStretch == rInner.RecordingStretch));
        // Requires each calibration recording to equal each sample recording; any single mismatch
        // fails the whole condition.
        var calibrationAndSampleStretchIdentical = calibrationRecordingGroup.All(rCal => sampleRecordingGroup.All(rSample => rCal.RecordingStretch == rSample.RecordingStretch));

        if (calibrationStretchIdentical && sampleStretchIdentical && calibrationAndSampleStretchIdentical)
            return true;

        failMessage = "All Recordings must have the same stretch.";
        return false;
    }
}
