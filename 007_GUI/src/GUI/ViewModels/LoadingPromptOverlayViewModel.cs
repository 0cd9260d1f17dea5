/*
 * Holds at most one loading prompt view model and exposes whether one is open, for binding. Open
 * creates a prompt and throws if one is already showing. Close drops the prompt and does nothing
 * when none is open. SetText and AllowCancellation act on the current prompt and do nothing when
 * there is none. Every open and close goes through one setter that raises notifications for both
 * the prompt and the derived IsOpen flag.
 */
using GUI.ViewModels.DialogWindows;
using System;
using System.ComponentModel;
using System.Threading;

namespace GUI.ViewModels
{
    public class LoadingPromptOverlayViewModel : ILoadingPromptOverlayViewModel
    {
        private ILoadingPromptDialogWindowViewModel? _loadingPrompt;

        public bool IsOpen => _loadingPrompt != null;
        public ILoadingPromptDialogWindowViewModel? LoadingPrompt => _loadingPrompt;

        public event PropertyChangedEventHandler? PropertyChanged;

        public void Open(string loadingPrompt)
        {
            if (IsOpen)
            {
                throw new InvalidOperationException("Loading prompt already open");
            }

            _setLoadingPrompt(new LoadingPromptDialogWindowViewModel(loadingPrompt));
        }

        public void Close()
        {
            if(IsOpen)
            {
                _setLoadingPrompt(null);
            }
        }

        public void SetText(string loadingPrompt)
        {
            _loadingPrompt?.SetPrompt(loadingPrompt);
        }

        public void AllowCancellation(CancellationTokenSource cancellation)
        {
            // The current prompt is captured in a local so the cancel callback marks that same
            // prompt as cancelling, even if the overlay has since been closed or reopened with
            // another prompt.
            var loadingPrompt = _loadingPrompt;
            if (loadingPrompt is not null)
            {
                loadingPrompt.AllowCancellation(new CancelLoadingButtonViewModel(() =>
                {
                    cancellation.Cancel();
                    loadingPrompt.MarkCancelling();
                }));
            }

        }

        private void _setLoadingPrompt(ILoadingPromptDialogWindowViewModel? loadingPrompt)
        {
            _loadingPrompt = loadingPrompt;
            // IsOpen is computed from the field, so it needs its own notification alongside
            // LoadingPrompt.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LoadingPrompt)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsOpen)));
        }
    }
}
