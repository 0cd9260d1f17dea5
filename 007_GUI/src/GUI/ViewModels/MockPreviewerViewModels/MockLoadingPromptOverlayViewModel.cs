/*
 * An overlay model whose IsOpen is always true and which wraps a
 * MockLoadingPromptDialogWindowViewModel. Open, Close, SetText and AllowCancellation do nothing,
 * and PropertyChanged subscriptions are dropped.
 */
using GUI.ViewModels.DialogWindows;
using System.ComponentModel;
using System.Threading;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockLoadingPromptOverlayViewModel : ILoadingPromptOverlayViewModel
{
    public bool IsOpen => true;
    public ILoadingPromptDialogWindowViewModel LoadingPrompt { get; } = new MockLoadingPromptDialogWindowViewModel();
    public void Open(string loadingPrompt) { }
    public void Close() {  }
    public void SetText(string loadingPrompt) {}
    public void AllowCancellation(CancellationTokenSource cancellation) {}
    public event PropertyChangedEventHandler? PropertyChanged
    {
        add { }
        remove { }
    }
}
