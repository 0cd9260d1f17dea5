/*
 * Contract for a progress dialog whose text can change; AllowCancellation makes it cancellable by
 * supplying a button, and MarkCancelling reflects a cancellation in progress.
 */
using System.ComponentModel;

namespace GUI.ViewModels.DialogWindows
{
    public interface ILoadingPromptDialogWindowViewModel : INotifyPropertyChanged
    {
        public string LoadingPrompt { get; set; }
        public IButtonViewModel CancelButton { get; }
        public bool CanCancel { get; }

        public void SetPrompt(string newPrompt);
        public void AllowCancellation(IButtonViewModel cancelButton);
        public void MarkCancelling();
    }
}
