/*
 * Runs the GUI program's start and several of its dialogs, widgets and view models headlessly
 * inside xunit tests. One static HeadlessUnitTestSession owns the Avalonia dispatcher, and every
 * test sends its work into it through Dispatch, so controls are built and read on that thread. The
 * start tests give a fresh App its own ClassicDesktopStyleApplicationLifetime and then inspect or
 * poll its windows. The other tests build a service provider from App.CreateServiceCollection and
 * check one piece at a time. The blockade summary helpers show a widget in a window, click its
 * buttons with simulated mouse events and read back the page display.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GUI.ViewModels;
using GUI.Views;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI.Avalonia;

// One Avalonia application per process: the tests share it, one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GUI.Tests;

/// <summary>
/// HeadlessUnitTestSession.StartNew is given this type and uses its BuildAvaloniaApp to configure
/// App on the headless platform with ReactiveUI.
/// </summary>
public static class TestAppBuilder
{
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>()
        .UseHeadless(new AvaloniaHeadlessPlatformOptions())
        .UseReactiveUI(_ => { });
}

public class GuiStartTests
{
    /// <summary>
    /// Initialised on the class's first use, so the environment variables below are set before any
    /// App of the session exists; every test then reuses this one session.
    /// </summary>
    private static readonly HeadlessUnitTestSession _session = _startSession();

    private static HeadlessUnitTestSession _startSession()
    {
        // Keep the user config, logs and working folders of the start out of the real home folder.
        string home = Directory.CreateTempSubdirectory("gui-tests-").FullName;
        // Both variables are set before StartNew, so the App configured by the session and every
        // App started later in the process already see them.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(home, "data")).FullName);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(home, "config")).FullName);
        return HeadlessUnitTestSession.StartNew(typeof(TestAppBuilder));
    }

    /// <summary>
    /// The returned FirstWindow is MainWindow as read straight after
    /// OnFrameworkInitializationCompleted, which is the first window the start sets. Later windows
    /// must be read from the lifetime.
    /// </summary>
    private static Task<(ClassicDesktopStyleApplicationLifetime Lifetime, Window? FirstWindow)> _startApp(params string[] args) => _session.Dispatch(() =>
    {
        // The session's application is already set up; the start runs on an App given its own lifetime and arguments.
        var lifetime = new ClassicDesktopStyleApplicationLifetime { Args = args };
        // Calling OnFrameworkInitializationCompleted directly runs the program's start logic
        // against this lifetime rather than the session's.
        new App { ApplicationLifetime = lifetime }.OnFrameworkInitializationCompleted();
        return (lifetime, lifetime.MainWindow);
    }, CancellationToken.None);

    [Fact]
    public async Task EveryServiceThatServiceRegisterRegistersResolves()
    {
        // Tries to resolve every registered service and gathers all failures, so a single
        // assertion reports every broken registration at once instead of only the first.
        List<string> failures = await _session.Dispatch(() =>
        {
            IServiceCollection services = App.CreateServiceCollection();
            using ServiceProvider provider = services.BuildServiceProvider();
            var failed = new List<string>();
            // Open generic definitions such as IFoo<> cannot be resolved on their own, so they are
            // skipped; their closed forms are still covered when another service depends on them.
            foreach (ServiceDescriptor descriptor in services.Where(d => !d.ServiceType.IsGenericTypeDefinition))
            {
                try
                {
                    provider.GetRequiredService(descriptor.ServiceType);
                }
                catch (Exception e)
                {
                    // Each failure is recorded with its service type, so the assertion message
                    // names the type that failed.
                    failed.Add($"{descriptor.ServiceType}: {e.Message}");
                }
            }
            return failed;
        }, CancellationToken.None);

        Assert.Empty(failures);
    }

    [Fact]
    public async Task SecondInstanceArgumentShowsOnlyTheInstanceAlreadyRunningWindow()
    {
        var (lifetime, _) = await _startApp("--instance-already-running");
        // A fixed 200 ms pause, not a poll, gives the start time to replace its first window
        // before the windows are checked.
        await Task.Delay(200);

        bool onlyThatWindow = await _session.Dispatch(
            () => lifetime.MainWindow is InstanceAlreadyRunningWindow && !lifetime.Windows.Any(w => w is SplashScreen or MainWindow),
            CancellationToken.None);
        Assert.True(onlyThatWindow);
    }

    [Fact]
    public async Task StartShowsTheSplashScreenThenTheMainWindow()
    {
        var (lifetime, firstWindow) = await _startApp();
        Assert.IsType<SplashScreen>(firstWindow);

        bool mainWindowShown = false;
        // Polls up to 100 times, 100 ms apart, which allows about 10 s. It stops as soon as a
        // visible MainWindow with an IMainWindowViewModel is present and no SplashScreen is left.
        for (int i = 0; i < 100 && !mainWindowShown; i++)
        {
            await Task.Delay(100);
            mainWindowShown = await _session.Dispatch(
                () => lifetime.MainWindow is MainWindow { IsVisible: true, DataContext: IMainWindowViewModel }
                      && !lifetime.Windows.Any(w => w is SplashScreen),
                CancellationToken.None);
        }

        Assert.True(mainWindowShown);
    }

    [Fact]
    public async Task CalibrationDialogShowsAGroupsFailedConditionsAtThatGroup()
    {
        // Builds a calibration config, its validity results and a selection view model over them.
        // It then reports one failed calibration recording-group check and reads both indicators
        // back: the message must appear at the calibration group only.
        var (calibrationMessages, sampleIndicatorVisible) = await _session.Dispatch(() =>
        {
            using ServiceProvider provider = App.CreateServiceCollection().BuildServiceProvider();
            var config = new WellaRia.Entities.Measurements.UserDefinedCalibrationConfig(
                provider.GetRequiredService<WellaRia.Services.ProjectItem.IProjectItemHandleService>());
            var results = new WellaRia.Entities.Measurements.Calibration.Validation.CalibrationConfigurationValidityResults(config);
            var selection = provider.GetRequiredService<GUI.ViewModels.DialogWindows.ICalibratedMeasurementSelectionViewModelFactory>()
                .CreateCalibratedMeasurementSelectionViewModel([], [], [], [], config, results);
            // The update comes after the view model is created, so the indicator has to follow the
            // change rather than only read the starting state.
            results.DataQualityCheckResults.Update([], [], [], [new WellaRia.Entities.Measurements.Validation.FailedRecordingGroupDataQualitycheckResult(
                "Pressures must be different.", RecordingType.Calibration)], [], []);
            return (selection.FailedCalibrationHardConditionsIndicatorViewModel.FailedConditionMessages,
                selection.FailedSampleHardConditionsIndicatorViewModel.IndicatorVisible);
        }, CancellationToken.None);

        Assert.Equal(["Pressures must be different."], calibrationMessages);
        Assert.False(sampleIndicatorVisible);
    }

    [Fact]
    public async Task DeleteDialogClosedByTheWindowsCloseButtonDeletesNothing_AndOpensAgain()
    {
        // Opens the delete prompt twice and closes it with Window.Close each time, as the title
        // bar's close button would. This checks that neither answer asks for deletion and that the
        // dialog can be shown again.
        List<bool> deleteDesired = await _session.Dispatch(async () =>
        {
            using ServiceProvider provider = App.CreateServiceCollection().BuildServiceProvider();
            var mainWindow = new MainWindow();
            // The prompt finds its dialog's owner through this container, and the dialog is later
            // looked up among mainWindow.OwnedWindows.
            provider.GetRequiredService<GUI.Utilities.MainWindowContainerService>().MainWindowInstance = mainWindow;
            mainWindow.Show();
            var prompt = provider.GetRequiredService<Application.Services.Actions.UserInputPrompts.IUserDeleteProjectItemPrompt>();
            var answers = new List<bool>();
            for (int i = 0; i < 2; i++)
            {
                // The prompt task is not awaited yet. RunJobs runs the queued dispatcher work so
                // the dialog exists before Single looks for it, and Single fails on zero dialogs
                // or on more than one.
                var answer = prompt.PromptUserAsync(["R1"], 0);
                Dispatcher.UIThread.RunJobs();
                mainWindow.OwnedWindows.OfType<ConfirmDeleteProjectItemDialogWindow>().Single().Close();
                answers.Add((await answer).DeleteDesired);
            }
            mainWindow.Close();
            return answers;
        }, CancellationToken.None);

        Assert.Equal([false, false], deleteDesired);
    }

    [Fact]
    public async Task GraphEditorOfAScatterPlotShowsItsConfiguredLegendPositionSelected()
    {
        var (topLeft, bottomRight) = await _session.Dispatch(() =>
        {
            using ServiceProvider provider = App.CreateServiceCollection().BuildServiceProvider();
            // The configuration asks for LegendPosition.UpperLeft, so the editor's top-left button
            // must be selected and the bottom-right one must not.
            var context = provider.GetRequiredService<IdsInfrastructure.Services.Widget.IWidgetContextFactory>().CreateScatterPlotWidgetContext(
                new WellaRia.Other.Widgets.ScatterPlotConfiguration("Plot", "x", "y", default, legend: WellaRia.Other.Widgets.LegendPosition.UpperLeft));
            var legend = provider.GetRequiredService<GUI.Services.Widgets.IWidgetViewModelFactory>().CreateScatterPlotWidgetViewModel(context)
                .GraphEditorViewModel.ScatterPlotConfigEditorViewModel.LegendLocationViewModel;
            return (legend.TopLeftButtonViewModel.IsSelected, legend.BottomRightButtonViewModel.IsSelected);
        }, CancellationToken.None);

        Assert.True(topLeft);
        Assert.False(bottomRight);
    }

    /// The blockade summary widget of a recording with 101 blockades (pages of 100), or of a calibrated measurement with 4,
    /// as the program makes it (WidgetContextFactory, WidgetViewModelFactory), in a window; the user presses Prev and Next.
    static Task<T> _withBlockadeSummary<T>(bool calibratedMeasurement, Func<Window, BlockadeSummaryWidget, Func<string, IDSButton>, T> use) => _session.Dispatch(() =>
    {
        // The test project and the provider are both disposed when the dispatched work ends, after
        // use has returned.
        using var project = new Infrastructure.Tests.TestProject();
        var recording = project.CreateWithRecording(blockadeCount: calibratedMeasurement ? 4 : 101);
        // With Microsoft.Extensions.DependencyInjection the last registration wins for
        // GetRequiredService, so this project's context replaces any IProjectContext that App
        // registered.
        IServiceCollection services = App.CreateServiceCollection().AddSingleton<WellaRia.Services.Projects.IProjectContext>(project.Context);
        using ServiceProvider provider = services.BuildServiceProvider();
        var context = provider.GetRequiredService<IdsInfrastructure.Services.Widget.IWidgetContextFactory>().CreateBlockadeSummaryWidgetContext();
        // For a calibrated measurement, the item shown is a measurement made from the recording;
        // otherwise it is the recording itself.
        context.AddProjectItemToContext(provider.GetRequiredService<WellaRia.Services.ProjectItem.IProjectItemHandleService>()
            .CreateHandle<WellaRia.Entities.IProjectItem>(calibratedMeasurement ? project.AddCalibratedMeasurement(recording) : recording));
        var widget = new BlockadeSummaryWidget { DataContext = provider.GetRequiredService<GUI.Services.Widgets.IWidgetViewModelFactory>().CreateBlockadeSummaryWidgetviewModel(context) };
        // Showing the widget in a sized window gives its buttons real bounds, and _press needs
        // those bounds to find each button's centre.
        var window = new Window { Width = 1600, Height = 800, Content = widget };
        window.Show();
        // Runs the pending layout and binding work so the visual tree and the button view models
        // exist before Button searches them.
        Dispatcher.UIThread.RunJobs();
        // Finds the single IDSButton whose view model text matches; it throws if there is no such
        // button or more than one.
        IDSButton Button(string text) => widget.GetVisualDescendants().OfType<IDSButton>().Single(b => ((IButtonViewModel)b.DataContext!).Text == text);
        try { return use(window, widget, Button); } finally { window.Close(); }
    }, CancellationToken.None);

    static string _press(Window window, BlockadeSummaryWidget widget, IDSButton button)
    {
        // Maps the button's centre into window coordinates. TranslatePoint gives null when the
        // button is not in the window's visual tree, and .Value then throws.
        Point centre = button.TranslatePoint(new Point(button.Bounds.Width / 2, button.Bounds.Height / 2), window)!.Value;
        // A press and release at that point go through hit testing like a real click, so a hidden
        // or covered button would not receive it.
        window.MouseDown(centre, MouseButton.Left);
        window.MouseUp(centre, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
        return ((GUI.ViewModels.MainSection.BlockadeSummaryWidgetViewModel)widget.DataContext!).PageNumberDisplay;
    }

    /// <summary>
    /// Looks at Buttons and TextBlocks in column 8 of any Grid. All returns true when no control
    /// matches, so a true result also covers the case where no such column exists.
    /// </summary>
    static bool _particleColumnsShown(BlockadeSummaryWidget widget) => widget.GetVisualDescendants().OfType<Control>()
        .Where(c => Grid.GetColumn(c) == 8 && c is Button or TextBlock && c.GetVisualParent() is Grid)
        .All(c => c.IsVisible);

    [Fact]
    public async Task BlockadeSummaryPagesToItsLastPageAndBackToTheFirstAndNoFurther_WithoutParticleColumnsForARecording()
    {
        // With 101 blockades and pages of 100 there are 2 pages. The presses trace as follows:
        // Prev on page 1 stays at "1 / 2", Next gives "2 / 2", a second Next stays at "2 / 2",
        // Prev gives "1 / 2", and a second Prev stays at "1 / 2".
        var (pages, particleColumnsShown) = await _withBlockadeSummary(false, (window, widget, button) =>
            (new[] { _press(window, widget, button("Prev")), _press(window, widget, button("Next")), _press(window, widget, button("Next")),
                _press(window, widget, button("Prev")), _press(window, widget, button("Prev")) }, _particleColumnsShown(widget)));

        Assert.Equal(["1 / 2", "2 / 2", "2 / 2", "1 / 2", "1 / 2"], pages);
        Assert.False(particleColumnsShown);
    }

    [Fact]
    public async Task BlockadeSummaryOfLessThanAPageCanNotBePaged_WithParticleColumnsForACalibratedMeasurement()
    {
        // Four blockades fit on one page, so both Prev and Next must be effectively disabled.
        var (enabled, particleColumnsShown) = await _withBlockadeSummary(true, (window, widget, button) =>
            (button("Prev").IsEffectivelyEnabled || button("Next").IsEffectivelyEnabled, _particleColumnsShown(widget)));

        Assert.False(enabled);
        Assert.True(particleColumnsShown);
    }
}
