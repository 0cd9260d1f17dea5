/*
 * Starts the desktop program. When the instance-already-running flag is passed, only a notice
 * window is shown. Otherwise a splash screen is shown first, and the services are built on a later
 * background-priority dispatcher callback. The main window then replaces the splash screen, and
 * the startup routine runs with the command-line arguments. A close request on the main window is
 * cancelled and handed to the close-program action, unless the main-window container reports that
 * shutdown is already under way.
 */
using System;
using System.Linq;
using Application.Services.Actions;
using Application.Services.Actions.ProjectActions;
using Application.Services.DomainEventHandlers;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using GUI.Services;
using GUI.Utilities;
using GUI.ViewModels;
using GUI.Views;
using Microsoft.Extensions.DependencyInjection;

namespace GUI;

public partial class App : Avalonia.Application
{
    public const string InstanceAlreadyRunningArgument = "--instance-already-running";

    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    /// <summary>
    /// The program's services, registered by <see cref="ServiceRegister"/>.
    /// </summary>
    public static IServiceCollection CreateServiceCollection() => new ServiceCollection()
        .ConfigureLogging()
        .RegisterViewModels()
        .RegisterGuiServices()
        .RegisterApplicationServices()
        .RegisterDomainServices()
        .RegisterInfrastructureServices();

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            string[] args = desktop.Args ?? Array.Empty<string>();

            // With the flag present, no service provider is built and no startup routine runs.
            if (args.Contains(InstanceAlreadyRunningArgument))
            {
                desktop.MainWindow = new InstanceAlreadyRunningWindow();
            }
            else
            {
                var splashScreen = new SplashScreen
                {
                    DataContext = new SplashScreenViewModel(new ExecutableVersioningInformationService())
                };
                desktop.MainWindow = splashScreen;

                // Start once the splash screen is drawn.
                Dispatcher.UIThread.Post(() => _start(desktop, splashScreen, args), DispatcherPriority.Background);
            }
        }

        base.OnFrameworkInitializationCompleted();
    }

    /// <summary>
    /// This runs on the UI thread from the posted callback, so windows can be created, shown and
    /// closed here directly.
    /// </summary>
    private static async void _start(IClassicDesktopStyleApplicationLifetime desktop, SplashScreen splashScreen, string[] args)
    {
        IServiceProvider services = CreateServiceCollection().BuildServiceProvider();

        // These subscribe to domain events in their constructors.
        services.GetRequiredService<ProjectModifiedWatcher>();
        services.GetRequiredService<CalibratedMeasurementDeletedEventHandler>();

        NumericBoxSelectAllOnFocusHandler.RegisterClassHandlers();

        var mainWindowContainer = services.GetRequiredService<MainWindowContainerService>();
        var closeProgramAction = services.GetRequiredService<ICloseProgramAction>();

        var mainWindow = new MainWindow
        {
            DataContext = services.GetRequiredService<IMainWindowViewModel>()
        };
        // The window is stored in the container before any close can happen, because the close
        // handler passes that container to the close-program action.
        mainWindowContainer.MainWindowInstance = mainWindow;
        mainWindow.Closing += (_, e) =>
        {
            if (mainWindowContainer.IsShuttingDown)
            {
                return;
            }

            // Cancelling the close first leaves the decision to the action. Its returned task is
            // discarded, so the handler returns at once.
            e.Cancel = true;
            _ = closeProgramAction.HandleClosing(mainWindowContainer);
        };

        // The main window takes the lifetime's main-window slot and is shown before the splash
        // screen closes, so a window stays open throughout.
        desktop.MainWindow = mainWindow;
        mainWindow.Show();
        splashScreen.Close();

        // The startup routine runs only once the main window is visible, and it receives the same
        // arguments checked for the flag.
        await services.GetRequiredService<StartupAction>().ExecuteStartupRoutineAsync(args);
    }
}
