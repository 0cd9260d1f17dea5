using System;
using System.Linq;
using System.Threading.Tasks;
using Application.Services.Actions.UserInputPrompts;
using Avalonia.Threading;
using GUI.Utilities;
using GUI.ViewModels.DialogWindows;
using GUI.Views;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using IdsInfrastructure.Services.ProjectItems;
using WellaRia.ValueObjects;
using Microsoft.Extensions.Logging;

namespace GUI.Services.UserInputPrompts;

/// <summary>
/// This class provides the system with the ability to prompt the user to create a new calibrated measurement with a dialog window.
/// </summary>
public class UserDefineNewCalibratedMeasurementPrompt : IUserDefineNewCalibratedMeasurementPrompt, IDialogWindowPrompt
{
    private IProjectItemHandleService _projectItemHandleService;
    private IProjectContext _projectContext;
    private IDialogWindowViewModelFactory _dialogWindowViewModelFactory;
    private ICalibratedMeasurementSelectionViewModelFactory _calibratedMeasurementSelectionViewModelFactory;
    private MainWindowContainerService _mainWindowContainerService;
    private ISelectedProjectItemService _selectedProjectItemService;
    private ILogger<UserDefineNewCalibratedMeasurementPrompt> _logger;
    private CreateCalibratedMeasurementDialogWindow? _dialogWindow;

    public UserDefineNewCalibratedMeasurementPrompt(
        IProjectItemHandleService projectItemHandleService,
        IProjectContext projectContext,
        IDialogWindowViewModelFactory dialogWindowViewModelFactory,
        ICalibratedMeasurementSelectionViewModelFactory calibratedMeasurementSelectionViewModelFactory,
        MainWindowContainerService mainWindowContainerService,
        ISelectedProjectItemService selectedProjectItemService,
        ILogger<UserDefineNewCalibratedMeasurementPrompt> logger)
    {
        _projectItemHandleService = projectItemHandleService;
        _projectContext = projectContext;
        _dialogWindowViewModelFactory = dialogWindowViewModelFactory;
        _calibratedMeasurementSelectionViewModelFactory = calibratedMeasurementSelectionViewModelFactory;
        _mainWindowContainerService = mainWindowContainerService;
        _selectedProjectItemService = selectedProjectItemService;
        _logger = logger;
    }

    /// <summary>
    /// Prompts the user to create a new calibrated measurement.
    /// </summary>
    /// <returns>A <see cref="IUserDefinedCalibrationConfig"/> object representing the user-defined configuration for the
    /// calibrated measurement if the user confirms creation; otherwise, <see langword="null"/> if the user cancels the
    /// operation.</returns>
    public async Task<IUserDefinedCalibrationConfig?> PromptUserAsync()
    {
        // The unit of work is disposed when the method returns, so it stays open for the whole
        // dialog. It is created before the open-prompt check.
        using var uow = _projectContext.CreateUnitOfWork();
        if (_dialogWindow != null)
        {
            throw new InvalidOperationException("Cannot prompt user for calibrated measurement while another prompt is open.");
        }

        // This one configuration is shared by the validity results, both view models and the
        // return value.
        UserDefinedCalibrationConfig calibratedMeasurementConfig = new UserDefinedCalibrationConfig(
            _projectItemHandleService
        );

        CalibrationConfigurationValidityResults calibratedMeasurementConfigValidityResults = new CalibrationConfigurationValidityResults(calibratedMeasurementConfig);

        // Each query is materialised once, so the view model gets fixed lists rather than queries
        // it could re-run.
        var orphanSamples = uow.RecordingRepository.GetAllOrphanSampleRecordings().ToList();
        var calibrationRecordings = uow.RecordingRepository.GetAllCalibrationRecordings().ToList();
        var calibrationMeasurements = uow.MeasurementRepository.GetAllCalibrationMeasurements().ToList();
        // SizeAndConcentration measurements go to the wet list and SizeAndZeta to the dry list;
        // any other calibration type goes to neither.
        var wetCalMeasurements = calibrationMeasurements.Where(meas => meas.CalibrationType == CalibrationType.SizeAndConcentration).ToList();
        var dryCalMeasurements = calibrationMeasurements.Where(meas => meas.CalibrationType == CalibrationType.SizeAndZeta).ToList();

        ICalibratedMeasurementSelectionViewModel selectionViewModel = _calibratedMeasurementSelectionViewModelFactory.CreateCalibratedMeasurementSelectionViewModel(
            orphanSamples,
            calibrationRecordings,
            wetCalMeasurements,
            dryCalMeasurements,
            calibratedMeasurementConfig,
            calibratedMeasurementConfigValidityResults
        );

        // Capture the tree selection before the dialog's view models can change it, so it can be restored afterwards.
        ProjectItemHandle? selectionBeforeDialog = _selectedProjectItemService.SelectedProjectItem;
        // Declared outside the try blocks; if anything throws, the method exits before this is
        // read.
        bool dialogCancelled;
        try
        {
            // ShowDialog returns a nullable bool. If null (e.g. dialog closed without a result),
            // treat it as a cancel to fail safely without NullReferenceException.
            ICreateCalibratedMeasurementDialogWindowViewModel windowViewModel =
                _dialogWindowViewModelFactory.CreateCalibratedMeasurementDialogWindowViewModel(selectionViewModel, calibratedMeasurementConfig, this, calibratedMeasurementConfigValidityResults);

            try
            {
                // The lambda is async so its finally, which clears _dialogWindow, runs on the UI
                // thread once the window closes or ShowDialog throws.
                dialogCancelled = await Dispatcher.UIThread.InvokeAsync(async () =>
                {
                    _dialogWindow = new CreateCalibratedMeasurementDialogWindow
                    {
                        DataContext = windowViewModel
                    };

                    try
                    {
                        bool? dialogResult = await _dialogWindow.ShowDialog<bool?>(_mainWindowContainerService.MainWindowInstance);
                        // The result is the cancelled flag; treat null (closed without a result) as cancel.
                        return dialogResult ?? true;
                    }
                    finally
                    {
                        // Cleared however the dialog ends, so a failed show cannot leave this
                        // prompt permanently marked as open.
                        _dialogWindow = null;
                    }
                });
            }
            finally
            {
                // The view model is disposed as soon as the dialog ends, whether it closed
                // normally or threw.
                windowViewModel?.Dispose();
            }
        }
        finally
        {
            // Runs in the outermost finally, so the selection is put back even when the dialog
            // fails. Because _restoreSelection logs and swallows its own errors, an exception
            // thrown here cannot replace one from the dialog.
            await Dispatcher.UIThread.InvokeAsync(() => _restoreSelection(selectionBeforeDialog));
        }

        // dialogCancelled is never null here, so only true cancels.
        if (dialogCancelled == true)
        {
            return null;
        }

        // The configuration the dialog's view models edited is returned.
        return calibratedMeasurementConfig;
    }

    /// <summary>
    /// Restores the project item tree selection left behind by the calibrated measurement dialog.
    /// </summary>
    /// <remarks>
    /// Should never fail, but if it does we must not let it mask the dialog's result.
    /// </remarks>
    /// <param name="selectionBeforeDialog">The tree selection captured just before the dialog opened.</param>
    private void _restoreSelection(ProjectItemHandle? selectionBeforeDialog)
    {
        try
        {
            _selectedProjectItemService.SelectedProjectItem = selectionBeforeDialog;
        }
        catch (Exception ex)
        {
            // Logged and dropped so the dialog's outcome is still returned.
            _logger.LogError(ex, "Restoring the project item selection after the calibrated measurement dialog failed.");
        }
    }

    public void Close(bool cancelled)
    {
        if (_dialogWindow == null)
        {
            throw new InvalidOperationException("Cannot close prompt while no prompt is open.");
        }

        _dialogWindow.Close(cancelled);
        _dialogWindow = null;
    }
}
