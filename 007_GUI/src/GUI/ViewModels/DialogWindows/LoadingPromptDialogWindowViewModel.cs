/*
 * Holds the text of a loading dialog and an optional cancel button that can be attached later.
 * When MarkCancelling is called, the prompt becomes "Cancelling..." and stays fixed. Later
 * SetPrompt calls are ignored, so progress updates cannot overwrite the cancelling text.
 */
using System.ComponentModel;
using GUI.ViewModels;

namespace GUI.ViewModels.DialogWindows
{
    /// <summary>
    /// Backs the loading dialog. Holds the prompt message and, optionally, a cancel button.
    /// </summary>
    public class LoadingPromptDialogWindowViewModel : ILoadingPromptDialogWindowViewModel
    {
        private const string CancellingPrompt = "Cancelling...";

        private bool _cancelling;

        public LoadingPromptDialogWindowViewModel(string loadingPrompt)
        {
            LoadingPrompt = loadingPrompt;
        }

        /// <summary>
        /// Assigning this directly raises no PropertyChanged. Only SetPrompt and MarkCancelling
        /// notify bound views.
        /// </summary>
        public string LoadingPrompt
        {
            get;
            set;
        }

        public IButtonViewModel? CancelButton
        {
            get;
            private set;
        }

        public bool CanCancel => CancelButton != null;

        public event PropertyChangedEventHandler? PropertyChanged;

        public void SetPrompt(string newPrompt)
        {
            // Once _cancelling is set, nothing in this class clears it, so every later prompt
            // update is dropped.
            if (_cancelling)
                return;
            _setLoadingPrompt(newPrompt);
        }

        /// <summary>
        /// Also raises CanCancel, because that value is computed from CancelButton and has no
        /// notification of its own.
        /// </summary>
        public void AllowCancellation(IButtonViewModel cancelButton)
        {
            CancelButton = cancelButton;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CancelButton)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CanCancel)));
        }

        public void MarkCancelling()
        {
            _cancelling = true;
            _setLoadingPrompt(CancellingPrompt);
        }

        private void _setLoadingPrompt(string loadingPrompt)
        {
            LoadingPrompt = loadingPrompt;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LoadingPrompt)));
        }
    }
}
