using System.Threading.Tasks;
using WellaRia.Entities.Measurements;

namespace Application.Services.Actions.UserInputPrompts
{
    /// <summary>
    ///     Lets the user configure a new calibrated measurement.
    /// </summary>
    public interface IUserDefineNewCalibratedMeasurementPrompt
    {
        /// <returns>The calibration configuration, or null if the user cancelled.</returns>
        Task<IUserDefinedCalibrationConfig?> PromptUserAsync();
    }
}
