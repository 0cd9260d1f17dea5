/*
 * Drives a loading-prompt overlay view model from any thread by marshalling each change onto the
 * Avalonia UI thread. Only one prompt may be open at a time. Opening and closing wait for the UI
 * thread, while cancellation and text updates are posted without waiting.
 */
using GUI.ViewModels;
using IdsInfrastructure.Services.Windows;
using System;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Threading;

namespace GUI.Services;

public class LoadingPromptDialogWindowService : ILoadingPromptDialogWindowService
{
    private readonly ILoadingPromptOverlayViewModel _overlay;

    public bool LoadingPromptIsOpen => _overlay.IsOpen;

    public LoadingPromptDialogWindowService(ILoadingPromptOverlayViewModel overlay)
    {
        _overlay = overlay;
    }

    public async Task ShowLoadingPromptDialog(string loadingPrompt)
    {
        // Opening a second prompt throws instead of replacing the text; SetLoadingPromptText
        // changes the text of an open prompt.
        if (_overlay.IsOpen)
        {
            throw new InvalidOperationException("Loading prompt already open");
        }

        await Dispatcher.UIThread.InvokeAsync(() => _overlay.Open(loadingPrompt));
    }

    public void AllowCancellation(CancellationTokenSource cancellation)
    {
        Dispatcher.UIThread.Post(() => _overlay.AllowCancellation(cancellation));
    }

    public void CloseLoadingPromptDialog()
    {
        // When the caller is already on the UI thread, the overlay is closed directly instead of
        // dispatching to the UI thread.
        if (Dispatcher.UIThread.CheckAccess())
        {
            _overlay.Close();
        }
        else
        {
            Dispatcher.UIThread.Invoke(_overlay.Close, DispatcherPriority.Default);
        }
    }

    public void SetLoadingPromptText(string loadingPrompt)
    {
        Dispatcher.UIThread.Post(() => _overlay.SetText(loadingPrompt));
    }
}
