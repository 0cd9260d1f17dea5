/*
 * Precondition guards for the data quality checks. Each throws ArgumentException when a recording
 * group has the wrong size and otherwise returns silently. The SnZ methods demand exact counts of
 * one sample and four calibration recordings, the SnC method allows one to three, and the Shared
 * methods require at least one.
 */
using WellaRia.Entities.Recordings;

namespace WellaRia.Services.Measurements.Calibration.Validation
{
    internal static class DataQualityCheckPreconditionsService
    {
        /// <summary>
        /// Exactly one recording passes; zero or two both throw.
        /// </summary>
        public static void SnZ_AssertSampleRecordingsContainsOneRecording(List<Recording> sampleRecordings)
        {
            if (sampleRecordings.Count() != 1)
                throw new ArgumentException("Sample recording group must contain one recording for this data quality check.");
        }

        /// <summary>
        /// Only a count of exactly four passes.
        /// </summary>
        public static void SnZ_AssertCalibrationRecordingsContainsFourRecordings(List<Recording> calibrationRecordings)
        {
            if (calibrationRecordings.Count() != 4)
                throw new ArgumentException("Calibration recording group must contain four recordings for this data quality check.");
        }

        public static void Shared_AssertRecordingGroupContainsAtLeastOneRecording(List<Recording> recordingGroup)
        {
            if (recordingGroup.Count() == 0)
                throw new ArgumentException($"Recording group must contain at least one recording for this data quality check.");
        }

        /// <summary>
        /// Throws if either group is empty, even when the other has recordings.
        /// </summary>
        public static void Shared_AssertRecordingGroupPairsContainAtLeastOneRecording(List<Recording> calibrationRecordingGroup, List<Recording> sampleRecordingGroup)
        {
            if (calibrationRecordingGroup.Count() == 0 || sampleRecordingGroup.Count() == 0)
                throw new ArgumentException($"Both recording groups must contain at least one recording for this data quality check.");
        }

        /// <summary>
        /// Allows 1 to 3 recordings inclusive, so an empty group or a group of four throws.
        /// </summary>
        public static void SnC_AssertRecordingGroupContainsBetweenOneAndThreeRecordings(List<Recording> recordingGroup)
        {
            if (recordingGroup.Count() == 0 || recordingGroup.Count() > 3)
                throw new ArgumentException($"Recording group must contain between one and three recordings for this data quality check.");
        }
    }
}
