/*
 * Routes SynchronizationContext work to the Avalonia UI thread: Post queues the callback without
 * waiting, while Send blocks until it has run.
 */
using System.Threading;
using Avalonia.Threading;

namespace GUI.Utilities;

public class UiSynchronizationContext : SynchronizationContext
{
    public override void Post(SendOrPostCallback callback, object? state)
    {
        Dispatcher.UIThread.Post(() => callback.Invoke(state));
    }

    public override void Send(SendOrPostCallback callback, object? state)
    {
        Dispatcher.UIThread.Invoke(() => callback.Invoke(state));
    }
}
