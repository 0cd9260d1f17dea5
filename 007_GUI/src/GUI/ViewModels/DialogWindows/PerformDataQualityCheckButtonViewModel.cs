/*
 * Drives the button that runs the calibration data-quality check. It listens to the validity
 * results and to the calibration configuration. On either event it works out IsEnabled again, and
 * it does the same once at construction. The command runs the check action on a thread-pool task.
 */
using System.Windows.Input;
using Application.Services.Actions.ProjectActions;
using Avalonia.Media;
using ReactiveUI;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;
using System.ComponentModel;
using System.Linq;

namespace GUI.ViewModels.DialogWindows;

public class PerformDataQualityCheckButtonViewModel : IButtonViewModel
{
    private readonly ICalibrationConfigurationValidityResultsGetter _validityResults;
    private readonly IUserDefinedCalibrationConfig _calibrationConfig;

    /// <summary>
    /// Disabled while a test is running, and disabled once the selection is known to be valid. If
    /// IsValid is null or false, the button is enabled only when both sample and calibration
    /// handles are non-empty. For example, IsValid false with 2 samples and 0 calibrations leaves
    /// it disabled.
    /// </summary>
    private void _checkButtonEnabled(object? sender, EventArgs e)
    {
        if (_validityResults.TestInProgress)
        {
            IsEnabled = false;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEnabled)));
            return;
        }

        if (_validityResults.IsValid.HasValue)
        {
            if (_validityResults.IsValid.Value)
            {
                IsEnabled = false;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEnabled)));
                return;
            }
        }

        IsEnabled = _calibrationConfig.SampleHandles.Any() && _calibrationConfig.CalibrationHandles.Any()
            ? true
            : false;

        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEnabled)));
    }

    public string? Text { get; } = "Check Selection";
    public bool IsVisible { get; } = true;

    public PerformDataQualityCheckButtonViewModel(IUserDefinedCalibrationConfig calibrationConfig,
        ICalibrationConfigurationValidityResultsGetter
            validityResults, ICheckCalibrationConfigValidityAction checkCalibrationConfigValidityAction)
    {
        _validityResults = validityResults;
        _calibrationConfig = calibrationConfig;
        
        // Task.Run moves CheckConfiguration off the calling thread, so the command's task finishes
        // only when the check does.
        Command = ReactiveUI.ReactiveCommand.CreateFromTask(() =>
            Task.Run(() => { checkCalibrationConfigValidityAction.CheckConfiguration(_calibrationConfig, _validityResults); }));

        _validityResults.StatusChanged += _checkButtonEnabled;
        _calibrationConfig.ConfigurationChanged += _checkButtonEnabled;
        // Computes the initial state. Without this call, IsEnabled would stay false until the
        // first event fires.
        _checkButtonEnabled(this, EventArgs.Empty);
    }

    public ICommand Command { get; }
    /// <summary>
    /// Image and ToolTip are never assigned, so both are always null.
    /// </summary>
    public IImage? Image { get; }
    public string? ToolTip { get; }
    public bool IsEnabled { get; private set; }

    public event PropertyChangedEventHandler? PropertyChanged;
}
