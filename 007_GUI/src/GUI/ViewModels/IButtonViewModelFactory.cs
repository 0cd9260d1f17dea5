using System.Windows.Input;
using Avalonia.Media;
using GUI.Services.UserInputPrompts;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;

namespace GUI.ViewModels;

/// <summary>
/// Factory for creating button view models
/// </summary>
public interface IButtonViewModelFactory
{
    /// <summary>
    /// Gets a generic <see cref="IButtonViewModel"/>
    /// </summary>
    /// <param name="command">Command to commit when button is pressed</param>
    /// <param name="image">Image to show on button</param>
    /// <param name="text">Text to show on button</param>
    /// <param name="tooltip">Description of what the button does</param>
    /// <returns>A generic Button VM</returns>
    IButtonViewModel CreateGenericButton(ICommand command, IImage image, string text, string tooltip);

    /// <summary>
    /// Gets a Button with an Icon/Image and no text
    /// </summary>
    /// <param name="command">Command to commit when button is pressed</param>
    /// <param name="image">Image to show on button</param>
    /// <param name="tooltip">Description of what the button does</param>
    /// <returns>An Icon Button VM</returns>
    IButtonViewModel CreateIconButton(ICommand command, IImage image, string tooltip);

    /// <summary>
    /// Gets a button with text and no image/icon
    /// </summary>
    /// <param name="command">Command to commit when button is pressed</param>
    /// <param name="text">Text to show on button</param>
    /// <returns>A text Button VM</returns>
    IButtonViewModel CreateTextButton(ICommand command, string text);

    /// <summary>
    /// Creates the confirm button with the given userDefinedConfiguration.
    /// The command associated to this button will invoke the userDefinedConfiguration, and then close the associated DialogWindow
    /// </summary>
    /// <param name="windowConfig">The config to commit when the button is pressed</param>
    /// <param name="dialogWindowPrompt">The dialogWindow to close when the button is pressed</param>
    /// <param name="text">Text of the button - defaults to "Confirm"</param>
    /// <returns>The <see cref="IButtonViewModel"/> representing the button to confirm the window configuration</returns>
    IButtonViewModel CreateDialogWindowConfirmButton(IUserDefinedConfiguration windowConfig, IDialogWindowPrompt dialogWindowPrompt, string text = "Confirm");

    /// <summary>
    /// Creates the cancel button associated with a given dialog window.
    /// The command for this button will cancel the given dialog window
    /// </summary>
    /// <param name="dialogWindowPrompt">The dialogWindow to close when the button is pressed</param>
    /// <returns>The <see cref="IButtonViewModel"/> representing the button to cancel the window configuration</returns>
    IButtonViewModel CreateDialogWindowCancelButton(IDialogWindowPrompt dialogWindowPrompt);

    /// <summary>
    /// Creates the button used for comitting the calibrate measurement configuration
    /// </summary>
    /// <param name="validityResults">Config containing information about which measurements to calibrate</param>
    /// <param name="dialogWindowPrompt">Dialog window prompt to close when confirmed is called</param>
    /// <returns>A button view model to commit the config</returns>
    IButtonViewModel CreateCalibrateMeasurementConfirmButton(ICalibrationConfigurationValidityResultsGetter validityResults,
        IDialogWindowPrompt dialogWindowPrompt);

    /// <summary>
    /// Creates the button used for (potentially asynchronously) performing the data quality check in the calibration config window
    /// </summary>
    /// <param name="calibrationConfig">The calibration config to use to perform the data quality checks</param>
    /// <param name="validityResults">The validity results getter to use when performing data quality checks</param>
    /// <returns>The button view model representing the required button</returns>
    IButtonViewModel CreatePerformDataQualityCheckButton(IUserDefinedCalibrationConfig calibrationConfig,
        ICalibrationConfigurationValidityResultsGetter validityResults);
}
