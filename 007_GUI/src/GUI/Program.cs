/*
 * Starts the desktop app and uses a named system mutex to detect whether another copy is already
 * running. A second copy still starts, but gets a single flag argument in place of its real
 * arguments.
 */
using System;
using System.Threading;
using Avalonia;
using ReactiveUI.Avalonia;

namespace GUI;

sealed class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        // The mutex is created already owned. isOnlyInstance is false when another process already
        // holds a mutex with this name.
        Mutex mutex = new Mutex(true, "Belvonia Data Suite 2", out bool isOnlyInstance);

        try
        {
            if (!isOnlyInstance)
            {
                // Means another copy of this app is running.
                _ = BuildAvaloniaApp().StartWithClassicDesktopLifetime(new string[] { "--instance-already-running" });
                return;
            }
            else
            {
                _ = BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
            }
        }
        finally
        {
            // Runs after the app's lifetime ends, so the name stays held for the whole run.
            mutex?.Dispose();
        }
    }

    // Avalonia configuration, don't remove; also used by visual designer.
    public static AppBuilder BuildAvaloniaApp()
        => AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .WithInterFont()
            .LogToTrace()
            .WithDataAnnotationsValidation()
            .UseReactiveUI(_ => { });
}
