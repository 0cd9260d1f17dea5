using System;
using System.Threading.Tasks;
using Application.Services.UserInputPrompts;
using Avalonia.Threading;
using GUI.Utilities;
using GUI.ViewModels.DialogWindows;
using GUI.Views;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Recordings;

namespace GUI.Services.UserInputPrompts;

/// <summary>
/// This class provides the system with the ability to prompt the user to edit an existing recording with a dialog window.
/// </summary>
public class UserEditExistingRecordingPrompt: IDialogWindowPrompt, IUserEditExistingRecordingPrompt
{
    private MainWindowContainerService _mainWindowContainerService;
    private IDialogWindowViewModelFactory _dialogWindowViewModelFactory;
    private IRecordingConfigurationFactory _recordingConfigurationFactory;

    /// <summary>
    /// Non-null while a dialog is showing; Close acts on it.
    /// </summary>
    private EditRecordingDialogWindow? _dialogWindow;
    public UserEditExistingRecordingPrompt(
            MainWindowContainerService mainWindowContainerService,
            IDialogWindowViewModelFactory dialogWindowViewModelFactory,
            IRecordingConfigurationFactory recordingConfigurationFactory)
    {
        _mainWindowContainerService = mainWindowContainerService;
        _dialogWindowViewModelFactory = dialogWindowViewModelFactory;
        _recordingConfigurationFactory = recordingConfigurationFactory;

    }

    /// <summary>
    /// This method constructs a new UserDefinedEditRecordingConfiguration and shows the
    /// dialog window to edit the existing recording. If the user confirms edits, the same
    /// recording configuration is returned but the caller should use the 
    /// UpdateRecordingFromConfiguration method of IRecordingConfigurationFactory to update
    /// the recording.
    /// </summary>
    /// <param name="recording">The recording to edit.</param>
    /// <returns>Null if user cancels, otherwise IRecordingConfiguration</returns>
    public async Task<IRecordingConfiguration?> PromptUserAsync(Recording recording)
    {
        // Edits are made to this configuration; nothing in this method writes them back to the
        // recording.
        RecordingConfiguration recordingConfig =  _recordingConfigurationFactory.CreateRecordingConfigurationFromRecording(recording);

        // The view model receives this prompt so it can end the dialog through Close.
        IEditRecordingDialogWindowViewModel windowViewModel = _dialogWindowViewModelFactory.CreateRecordingEditingDialogWindowViewModel(this, recordingConfig);

        // Created and shown on the UI thread; the awaited task completes when the window closes.
        bool? dialogCancelled = await Dispatcher.UIThread.InvokeAsync(() => {

            _dialogWindow = new EditRecordingDialogWindow
            {
                DataContext = windowViewModel
            };

            return _dialogWindow.ShowDialog<bool?>(_mainWindowContainerService.MainWindowInstance);
        });

        // Only an explicit false confirms; true and null both mean cancelled.
        if(dialogCancelled != false)
        {
            return null;
        }

        // The same configuration instance the view model edited.
        return recordingConfig;

    }

    public void Close(bool cancelled)
    {
        if(_dialogWindow == null)
        {
            throw new InvalidOperationException("Cannot close prompt while no prompt is open.");
        }

        _dialogWindow.Close(cancelled);
        _dialogWindow = null;
    }
}
