/*
 * Decides whether a stored calibration measurement matches a wanted calibration config, by its
 * calibration settings and by its recording set.
 */
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Measurements;

namespace WellaRia.Services.Measurements
{
    public static class CalibrationMeasurementMatch
    {
        public static bool CalibratedTheSameWay(Measurement existing, MeasurementConfig wanted)
        {
            // The zeta values are nullable doubles compared exactly, so two nulls count as equal.
            return existing.RecordingType == RecordingType.Calibration &&
                   wanted .Type       == RecordingType.Calibration &&
                   existing.CalibrationType == wanted.CalibrationType &&
                   existing.NanoporeZeta_mV == wanted.NanoporeZeta_mV &&
                   existing.CalibrationParticleZetaMean_mV == wanted.CalibrationParticleZeta_mV;
            }

        public static bool OverTheSameRecordings(IEnumerable<long> existingRecordingIds, MeasurementConfig wanted)
        {
            // The set comparison ignores order and duplicates, so wanted ids {1, 2, 2} match
            // existing [2, 1].
            var wantedRecordingIdSet = wanted.SelectedRecordings.Select(handle => (long)handle.ProjectItemId).ToHashSet();

            return wantedRecordingIdSet.SetEquals(existingRecordingIds);
        }
    }
}
