/*
 * Backs the dialog after a cancelled import. Keep closes the prompt with true. Delete sets
 * DeleteChosen and closes with false, so callers can read either the close result or the flag.
 */
using GUI.Services.UserInputPrompts;
using GUI.ViewModels;

namespace GUI.ViewModels.DialogWindows
{
    /// <summary>
    /// Backs the dialog shown when an import is cancelled, offering to keep or delete the
    /// recordings already imported.
    /// </summary>
    public class KeepCancelledImportDialogWindowViewModel : IKeepCancelledImportDialogWindowViewModel
    {
        /// <summary>
        /// Starts false. Only the Delete command sets it.
        /// </summary>
        public bool DeleteChosen { get; private set; }

        public KeepCancelledImportDialogWindowViewModel(IButtonViewModelFactory buttonViewModelFactory,
            IDialogWindowPrompt dialogWindowPrompt, int importedRecordingCount)
        {
            TitleText = "Import Cancelled";
            // A count of 1 gives "1 recording was". Any other count, including 0, gives the plural
            // form, for example "3 recordings were".
            var recordingsText = importedRecordingCount == 1
                ? "1 recording was"
                : $"{importedRecordingCount} recordings were";
            BodyText = $"{recordingsText} imported before you cancelled.\n\nKeep them in the project or delete them?";

            var keepCommand = ReactiveUI.ReactiveCommand.Create(() => dialogWindowPrompt.Close(true));
            KeepButtonViewModel = buttonViewModelFactory.CreateTextButton(keepCommand, "Keep");

            var deleteCommand = ReactiveUI.ReactiveCommand.Create(() =>
            {
                // The flag is set before the prompt closes, so DeleteChosen already holds the
                // choice when the prompt closes.
                DeleteChosen = true;
                dialogWindowPrompt.Close(false);
            });
            DeleteButtonViewModel = buttonViewModelFactory.CreateTextButton(deleteCommand, "Delete");
        }

        public string TitleText { get; }

        public string BodyText { get; }

        public IButtonViewModel KeepButtonViewModel { get; }

        public IButtonViewModel DeleteButtonViewModel { get; }
    }
}
