/*
 * Provides a Confirm button that closes the dialog prompt with false and is enabled only while the
 * watched state is valid. It follows either a user-defined configuration, checked on each
 * ConfigurationChanged, or calibration validity results, checked on each StatusChanged. In both
 * cases it raises PropertyChanged for IsEnabled so the view reads the property again.
 */
using System.ComponentModel;
using Avalonia.Media;
using GUI.Services.UserInputPrompts;
using ReactiveUI;
using System.Windows.Input;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.Entities.Measurements;

namespace GUI.ViewModels.DialogWindows;

public class ConfirmDialogWindowButtonViewModel : IButtonViewModel
{
    private readonly IDialogWindowViewModel _dialogWindowViewModel;
    private readonly IDialogWindowPrompt _dialogWindowPrompt;

    // ReSharper disable once AssignNullToNotNullAttribute
    public ICommand Command => ReactiveCommand.Create(() => { _dialogWindowPrompt.Close(false); });
    public IImage? Image { get; }
    public string Text { get; }
    public string ToolTip => null;
    public bool IsEnabled { get; private set; }
    public event PropertyChangedEventHandler PropertyChanged;
    public bool IsVisible { get; } = true;

    public ConfirmDialogWindowButtonViewModel(IUserDefinedConfiguration windowConfiguration,
        IDialogWindowPrompt dialogWindowPrompt, string text = "Confirm")
    {
        _dialogWindowPrompt = dialogWindowPrompt;
        Text = text;
        windowConfiguration.ConfigurationChanged += (s, e) =>
        {
            IsEnabled = windowConfiguration.ConfigurationIsValid();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEnabled)));
        };
        // The initial check makes the button reflect the configuration's validity before any
        // change event arrives.
        IsEnabled = windowConfiguration.ConfigurationIsValid();
    }

    /// <summary>
    /// There is no initial check here, so the button starts disabled until the first StatusChanged
    /// event.
    /// </summary>
    public ConfirmDialogWindowButtonViewModel(ICalibrationConfigurationValidityResultsGetter validityResults,
        IDialogWindowPrompt dialogWindowPrompt, string text = "Confirm")
    {
        _dialogWindowPrompt = dialogWindowPrompt;
        Text = text;
        validityResults.StatusChanged += (s, e) =>
        {
            // IsValid is nullable, and null counts as invalid, so the button stays disabled while
            // no result is known.
            if (validityResults.IsValid is true)
                IsEnabled = true;
            else
                IsEnabled = false;

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEnabled)));
        };
    }
}
