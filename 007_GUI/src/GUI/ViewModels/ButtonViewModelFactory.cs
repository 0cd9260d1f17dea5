/*
 * Builds button view models for the UI. The generic, icon and text methods all create a plain
 * ButtonViewModel and differ only in which of image, text and tooltip they leave null. The
 * confirm, cancel and data-quality-check methods return dedicated view model types instead. The
 * factory's only state is the validity-check action given to its constructor, which is passed on
 * only to data-quality-check buttons.
 */
using Application.Services;
using Application.Services.Actions.ProjectActions;
using Avalonia.Media;
using GUI.Services.UserInputPrompts;
using GUI.ViewModels.DialogWindows;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;
using System.Windows.Input;

namespace GUI.ViewModels {
    /// <inheritdoc/>
    public class ButtonViewModelFactory : IButtonViewModelFactory {

        /// <summary>
        /// Kept for the whole life of the factory and shared by every button that
        /// CreatePerformDataQualityCheckButton creates.
        /// </summary>
        ICheckCalibrationConfigValidityAction checkCalibrationConfigValidityAction;

        public ButtonViewModelFactory(ICheckCalibrationConfigValidityAction checkCalibrationConfigValidityAction) {
            this.checkCalibrationConfigValidityAction = checkCalibrationConfigValidityAction;
        }

        /// <inheritdoc/>
        public IButtonViewModel CreateGenericButton(
                ICommand command,
                IImage? image,
                string? text,
                string? tooltip) {
            // All four values are passed through unchanged, so a caller can supply an image and a
            // text together.
            return new ButtonViewModel(command: command, image: image, text: text, tooltip: tooltip);
        }

        /// <inheritdoc/>
        public IButtonViewModel CreateIconButton(
                ICommand command,
                IImage image,
                string? tooltip) {
            // The text is forced to null, so an icon button carries only its image and its
            // tooltip.
            return new ButtonViewModel(command: command, image: image, text: null, tooltip: tooltip);
        }

        /// <inheritdoc/>
        public IButtonViewModel CreateTextButton(
                ICommand command,
                string text) {
            // The tooltip is forced to null, so a text button shows no hover text.
            return new ButtonViewModel(command: command, image: null, text: text, tooltip: null);
        }

        /// <inheritdoc/>
        public IButtonViewModel CreateDialogWindowConfirmButton(
            IUserDefinedConfiguration windowConfig,
            IDialogWindowPrompt dialogWindowPrompt,
            string text = "Confirm"
        ) {
            // When the caller gives no text, the button label is "Confirm".
            return new ConfirmDialogWindowButtonViewModel(windowConfig, dialogWindowPrompt, text);
        }

        /// <inheritdoc cref="IButtonViewModelFactory.CreateCalibrateMeasurementConfirmButton"/>
        public IButtonViewModel CreateCalibrateMeasurementConfirmButton(
            ICalibrationConfigurationValidityResultsGetter validityResults,
            IDialogWindowPrompt dialogWindowPrompt
        ) {
            // This uses the overload that takes validity results rather than a window
            // configuration, and its label is always "Confirm".
            return new ConfirmDialogWindowButtonViewModel(validityResults, dialogWindowPrompt, "Confirm");
        }

        /// <inheritdoc cref="IButtonViewModelFactory.CreateDialogWindowCancelButton"/>
        public IButtonViewModel CreateDialogWindowCancelButton(IDialogWindowPrompt dialogWindowPrompt) {
            // A cancel button needs only the prompt and takes no configuration.
            return new CancelDialogWindowButtonViewModel(dialogWindowPrompt);
        }

        /// <inheritdoc cref="IButtonViewModelFactory.CreatePerformDataQualityCheckButton(IUserDefinedCalibrationConfig, ICalibrationConfigurationValidityResultsGetter)"/>
        public IButtonViewModel CreatePerformDataQualityCheckButton(
            IUserDefinedCalibrationConfig calibrationConfig,
            ICalibrationConfigurationValidityResultsGetter validityResults
        ) {
            // Combines the caller's configuration and validity results with the action held by the
            // factory.
            return new PerformDataQualityCheckButtonViewModel(calibrationConfig, validityResults, checkCalibrationConfigValidityAction);
        }

    }
}
