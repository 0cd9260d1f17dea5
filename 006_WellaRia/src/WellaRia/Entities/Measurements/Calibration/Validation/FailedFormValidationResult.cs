/*
 * Holds the message of one failed form validation; the text is fixed at construction.
 */
namespace WellaRia.Entities.Measurements.Calibration.Validation;

public class FailedFormValidationResult
{
    public FailedFormValidationResult(string message)
    {
        Message = message;
    }

    public string Message { get; }
}
