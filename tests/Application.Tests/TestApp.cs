/*
 * Builds the application's real service container, replaces its prompt and window services with
 * the Answers and Windows doubles, and runs the startup routine, so that tests call actions the
 * way the program does. Tests set fields on Answers before an action runs; Windows records dialog
 * messages and offers hooks into the loading prompt. Item opens a fresh unit of work for each
 * read. Each TestApp points XDG_DATA_HOME at its own temporary folder. Dispose closes any open
 * project, disposes the container and then deletes that folder.
 */
using System.IO.Abstractions;
using Application.Services.Actions;
using Application.Services.Actions.ProjectActions;
using Application.Services.Actions.ProjectItemActions;
using Application.Services.Actions.UserInputPrompts;
using Application.Services.DomainEventHandlers;
using Application.Services.UserInputPrompts;
using Domain.Services.DomainEvents;
using GUI;
using GUI.Services;
using GUI.Services.Project;
using GUI.Services.UserInputPrompts;
using IdsInfrastructure.Services.BackgroundTasks;
using IdsInfrastructure.Services.ProjectItems;
using IdsInfrastructure.Services.Tabs;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.DependencyInjection;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Entities.SelectionCriteria;
using WellaRia.Services.Projects;
using WellaRia.ValueObjects;

namespace Application.Tests;

/// The services as the GUI's ServiceRegister registers them for the actions and below; the user's answers come from
/// <see cref="Answers"/> (the prompt interfaces) and the windows are <see cref="Windows"/>.
public sealed class TestApp : IDisposable
{
    /// <summary>
    /// Each app gets its own temporary home folder; Dispose deletes it.
    /// </summary>
    readonly string _home = Directory.CreateTempSubdirectory("app-tests-home-").FullName;

    public Answers Answers { get; } = new();
    public Windows Windows { get; } = new();
    public ServiceProvider Services { get; }

    /// Starts as the program does (StartupAction), with the given program arguments.
    public TestApp(params string[] arguments)
    {
        // Each app has its own user config (UserConfigRepository keeps it under LocalApplicationData), out of the real one.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _home);
        var services = new ServiceCollection().AddLogging()
            .RegisterApplicationServices().RegisterDomainServices().RegisterInfrastructureServices();
        // the GUI's services that the actions use: the doubles, registered last so that they are the ones resolved
        foreach (Type prompt in typeof(Answers).GetInterfaces())
            services.AddSingleton(prompt, Answers);
        // The same Windows instance serves all five window interfaces, so every message any of
        // them receives ends up in one Errors list.
        services
            .AddSingleton<ILoadingPromptDialogWindowService>(Windows)
            .AddSingleton<IErrorDialogWindowService>(Windows)
            .AddSingleton<IImportRecordingsWindowService>(Windows)
            .AddSingleton<IProjectDisplayService>(Windows)
            .AddSingleton<IExecutableVersioningInformationService>(Windows)
            .AddSingleton<IImportPlotTargets, ImportPlotTargets>();
        Services = services.BuildServiceProvider();
        // as at the program's start: these subscribe in their constructors
        Services.GetRequiredService<ProjectModifiedWatcher>();
        Services.GetRequiredService<CalibratedMeasurementDeletedEventHandler>();
        Services.GetRequiredService<IdsInfrastructure.Services.IdsConfiguration.IUserConfigRepository>();
        // The startup routine runs synchronously, so the constructor returns only after it has
        // finished, for example after opening a project given as an argument.
        // GetAwaiter().GetResult() rethrows its exception without an AggregateException wrapper.
        Get<StartupAction>().ExecuteStartupRoutineAsync(arguments).GetAwaiter().GetResult();
    }

    /// <summary>
    /// GetRequiredService throws InvalidOperationException for a type that is not registered.
    /// </summary>
    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    public IProjectContext Context => Get<IProjectContext>();

    public T Item<T>(Func<WellaRia.Services.Repositories.IUnitOfWork, T> read)
    {
        // The unit of work is disposed as soon as read returns, so read must materialize its
        // result; that is why Recordings calls ToList inside it.
        using var uow = Context.CreateUnitOfWork();
        return read(uow);
    }

    public List<Recording> Recordings() => Item(uow => uow.RecordingRepository.GetAllRecordings().ToList());

    public ProjectItemHandle Handle(IProjectItem item) => Get<WellaRia.Services.ProjectItem.IProjectItemHandleService>().CreateHandle(item);

    /// <summary>
    /// Item actions read the selected item from this service, which is how the tests' CanExecute
    /// and Delete calls find their target.
    /// </summary>
    public void Select(IProjectItem item) => Get<ISelectedProjectItemService>().SelectedProjectItem = Handle(item);

    public void Dispose()
    {
        // The project is closed only if one is open, and before the container that holds its
        // services is disposed.
        if (Context.ProjectContextIsSet) Context.CloseCurrentProject();
        Services.Dispose();
        Directory.Delete(_home, true);
    }
}

/// The user's answers, one settable function per prompt.
public sealed class Answers : IUserSelectProjectDirectoryPrompt, IUserUnsavedChangesPrompt, IUserAcknowledgeProjectUpgradePrompt,
    IUserSelectProjectFromMultiplePrompt, IUserSelectArchivesToImportPrompt, IUserConvertArchivePrompt,
    IUserKeepCancelledImportPrompt, IUserChooseImportPlotPrompt, IUserDefineFilterPrompt,
    IUserDefineNewCalibratedMeasurementPrompt, IUserDeleteProjectItemPrompt, IUserEditExistingRecordingPrompt,
    IUserSelectSummaryStatsCsvDirectoryPrompt, IRecoverLastProjectPrompt
{
    /// <summary>
    /// The defaults return null or false, except KeepCancelledImport and ConfirmDelete, which are
    /// true.
    /// </summary>
    public string? ProjectDirectory;
    public bool? SaveUnsavedChanges = false;
    public Func<IEnumerable<string>, string?> ChooseProject = paths => null;
    public Func<IEnumerable<string>, IReadOnlyList<string>?> ChooseArchives = paths => null;
    public bool KeepCancelledImport = true;
    /// <summary>
    /// Tests read this count to assert how many times the keep-cancelled-import prompt was asked.
    /// </summary>
    public int KeepCancelledImportAsked;
    public Func<IUserDefinedFilterConfiguration, IUserDefinedFilterConfiguration?> DefineFilter = _ => null;
    public Func<IUserDefinedCalibrationConfig?> Calibration = () => null;
    public bool ConfirmDelete = true;
    public string? StatisticsDirectory;
    public bool RecoverLastProject;

    Task<string?> IUserSelectProjectDirectoryPrompt.PromptUserAsync() => Task.FromResult(ProjectDirectory);
    Task<bool?> IUserUnsavedChangesPrompt.PromptUserAsync() => Task.FromResult(SaveUnsavedChanges);
    /// <summary>
    /// The upgrade acknowledgement always answers false, and the convert-archive prompt always
    /// answers (false, false).
    /// </summary>
    Task<bool> IUserAcknowledgeProjectUpgradePrompt.PromptUserToAcknowledgeUpgradeAsync(IEnumerable<string> messages) => Task.FromResult(false);
    Task<string?> IUserSelectProjectFromMultiplePrompt.PromptUserAsync(IEnumerable<string> paths) => Task.FromResult(ChooseProject(paths));
    Task<IReadOnlyList<string>?> IUserSelectArchivesToImportPrompt.PromptUserAsync(IEnumerable<string> paths) => Task.FromResult(ChooseArchives(paths));
    Task<ConvertArchivePromptResult> IUserConvertArchivePrompt.PromptUserToConvertArchiveAsync(string name, bool offer) => Task.FromResult(new ConvertArchivePromptResult(false, false));
    Task<bool> IUserKeepCancelledImportPrompt.PromptUserToKeepImportedRecordingsAsync(int count)
    {
        KeepCancelledImportAsked++;
        return Task.FromResult(KeepCancelledImport);
    }
    /// <summary>
    /// The import-plot prompt always answers NewPlot.
    /// </summary>
    Task<ImportPlotChoice> IUserChooseImportPlotPrompt.PromptUserForImportPlotAsync() => Task.FromResult(ImportPlotChoice.NewPlot);
    Task<IUserDefinedFilterConfiguration?> IUserDefineFilterPrompt.PromptUserAsync(IUserDefinedFilterConfiguration configuration, List<PredicateProperty> properties) => Task.FromResult(DefineFilter(configuration));
    Task<IUserDefinedCalibrationConfig?> IUserDefineNewCalibratedMeasurementPrompt.PromptUserAsync() => Task.FromResult(Calibration());
    /// <summary>
    /// Both delete prompt overloads answer with ConfirmDelete.
    /// </summary>
    Task<IUserConfirmDeleteProjectItemConfiguration> IUserDeleteProjectItemPrompt.PromptUserAsync(IProjectItem item, ProjectItemHandle handle) => Task.FromResult<IUserConfirmDeleteProjectItemConfiguration>(new UserConfirmDeleteProjectItemConfiguration { DeleteDesired = ConfirmDelete });
    Task<IUserConfirmDeleteProjectItemConfiguration> IUserDeleteProjectItemPrompt.PromptUserAsync(IReadOnlyList<string> descriptions, int skipped) => Task.FromResult<IUserConfirmDeleteProjectItemConfiguration>(new UserConfirmDeleteProjectItemConfiguration { DeleteDesired = ConfirmDelete });
    /// <summary>
    /// The edit-recording prompt always answers null.
    /// </summary>
    Task<IRecordingConfiguration?> IUserEditExistingRecordingPrompt.PromptUserAsync(Recording recording) => Task.FromResult<IRecordingConfiguration?>(null);
    Task<string?> IUserSelectSummaryStatsCsvDirectoryPrompt.PromptUserAsync() => Task.FromResult(StatisticsDirectory);
    Task<bool> IRecoverLastProjectPrompt.PromptUserToRecoverLastProjectAsync(string name) => Task.FromResult(RecoverLastProject);
}

/// The GUI's windows: the loading prompt, error dialogs, the archive picker; they record what they were shown.
public sealed class Windows : ILoadingPromptDialogWindowService, IErrorDialogWindowService, IImportRecordingsWindowService,
    IProjectDisplayService, IExecutableVersioningInformationService
{
    public List<string> Errors { get; } = new();
    /// <summary>
    /// The parameterless OpenDialogWindowAsync returns this list; if it is unset, the task's result
    /// is null.
    /// </summary>
    public IEnumerable<string>? ArchivesToImport;
    /// <summary>
    /// SetLoadingPromptText forwards each text here, which lets a test react to a progress message,
    /// such as cancelling an import.
    /// </summary>
    public Action<string> OnLoadingText = _ => { };

    public bool LoadingPromptIsOpen { get; private set; }
    public Task ShowLoadingPromptDialog(string loadingPrompt) { LoadingPromptIsOpen = true; return Task.CompletedTask; }
    /// <summary>
    /// The token source is ignored, so only a token the test passes itself can cancel.
    /// </summary>
    public void AllowCancellation(CancellationTokenSource cancellation) { }
    public void CloseLoadingPromptDialog() => LoadingPromptIsOpen = false;
    public void SetLoadingPromptText(string loadingPrompt) => OnLoadingText(loadingPrompt);
    /// <summary>
    /// The exception is formatted with ToString, so the entry includes its type, message and stack
    /// trace.
    /// </summary>
    public Task OpenDialogWindowAsync(string heading, Exception exception) { Errors.Add($"{heading}: {exception}"); return Task.CompletedTask; }
    public Task OpenDialogWindowAsync(string heading, string message) { Errors.Add($"{heading}: {message}"); return Task.CompletedTask; }
    public Task<IEnumerable<string>> OpenDialogWindowAsync() => Task.FromResult(ArchivesToImport!);

    /// <summary>
    /// Nothing raises this event, and ProjectItemContextButtonNeedsUpdate does nothing.
    /// </summary>
    public event EventHandler<ProjectItemHandle?>? ProjectItemContextButtonChanged;
    public void ProjectItemContextButtonNeedsUpdate(ProjectItemHandle? item) { }

    /// <summary>
    /// The version information is fixed values.
    /// </summary>
    public string GitTag => "v2.0.0";
    public string Major => "2";
    public string Minor => "0";
    public string Patch => "0";
    public string Version => "2.0.0";
}
