/*
 * Asks the user, in a modal dialog over the main window, whether to save unsaved project changes,
 * and returns true, false, or null when dismissed. The dialog's view model receives this prompt
 * and the last save time, which is read through a short-lived unit of work. Close and Dismiss end
 * the dialog with a result or with none, and both clear the stored window.
 */
using Application.Services.Actions.UserInputPrompts;
using Avalonia.Controls;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using GUI.Utilities;
using GUI.ViewModels.DialogWindows;
using System;
using System.Threading.Tasks;
using Avalonia.Threading;
using GUI.Views;
using Microsoft.Extensions.Logging;

namespace GUI.Services.UserInputPrompts
{
    public class UserUnsavedChangesPrompt : IDialogWindowPrompt, IUserUnsavedChangesPrompt
    {
        private readonly IProjectContext _projectContext;
        private readonly ILogger<UserUnsavedChangesPrompt> _logger;
        private readonly IDialogWindowViewModelFactory _dialogWindowViewModelFactory;
        private readonly MainWindowContainerService _mainWindowContainerService;

        public UserUnsavedChangesPrompt(
            IProjectContext projectContext,
            ILogger<UserUnsavedChangesPrompt> logger,
            IDialogWindowViewModelFactory dialogWindowViewModelFactory,
            MainWindowContainerService mainWindowContainerService)
        {
            _projectContext = projectContext;
            _logger = logger;
            _dialogWindowViewModelFactory = dialogWindowViewModelFactory;
            _mainWindowContainerService = mainWindowContainerService;
        }

        public async Task<bool?> PromptUserAsync()
        {
            _logger.LogInformation("Prompting user to choose whether to save unsaved changes...");

            DateTime lastSaveTime;
            using (IUnitOfWork uow = _projectContext.CreateUnitOfWork())
            {
                // The project record is assumed to exist. The unit of work is disposed before the
                // dialog opens.
                lastSaveTime = uow.ProjectRepository.GetProject()!.LastSavedTimeLocal();
            }

            var windowViewModel = _dialogWindowViewModelFactory.CreateUnsavedChangedPromptWindowViewModel(this, lastSaveTime);
            // The window is created and shown on the UI thread, and the awaited value is whatever
            // the window is closed with.
            var response = await Dispatcher.UIThread.InvokeAsync(() =>
            {
                _dialogWindow = new UnsavedChangesPromptWindow
                {
                    DataContext = windowViewModel
                };
                return _dialogWindow.ShowDialog<bool?>(_mainWindowContainerService.MainWindowInstance);
            });

            // A null result, as left by Dismiss, means neither choice was made.
            if (!response.HasValue)
            {
                _logger.LogInformation("User dismissed the unsaved changes prompt without choosing save or discard.");
                return null;
            }

            _logger.LogInformation($"User's response to saving unsaved changes: {!response.Value}");

            // The dialog reports whether it was cancelled, so the answer is inverted: Close(true)
            // gives false here and Close(false) gives true.
            return !response.Value;
        }

        private UnsavedChangesPromptWindow? _dialogWindow;
        public void Close(bool cancelled)
        {
            if (_dialogWindow is null)
            {
                throw new InvalidOperationException("Cannot close prompt while no prompt is open.");
            }
            // Setting the field to null after closing makes a second Close or Dismiss throw.
            _dialogWindow.Close(cancelled);
            _dialogWindow = null;
        }

        public void Dismiss()
        {
            if (_dialogWindow is null)
            {
                throw new InvalidOperationException("Cannot dismiss prompt while no prompt is open.");
            }

            _dialogWindow.Close();
            _dialogWindow = null;
        }
    }
}
