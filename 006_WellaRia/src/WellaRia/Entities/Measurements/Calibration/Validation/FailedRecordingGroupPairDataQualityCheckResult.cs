/*
 * Holds the message of one failed data-quality check for a recording group pair; it is immutable.
 */
namespace WellaRia.Entities.Measurements.Calibration.Validation;

public class FailedRecordingGroupPairDataQualityCheckResult
{
    public FailedRecordingGroupPairDataQualityCheckResult(string failMessage)
    {
        FailMessage = failMessage;
    }

    public string FailMessage { get; }
}
