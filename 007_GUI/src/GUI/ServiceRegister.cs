/*
 * Builds the application's dependency injection setup by adding registrations to an
 * IServiceCollection through chainable extension methods. The registrations are grouped into view
 * models, GUI services, application actions, domain services, infrastructure, and NLog-backed
 * logging. Each method returns the collection it was given, so a startup routine can call them one
 * after another on the same collection. Every registration shown uses AddSingleton, so each
 * registered service type yields one instance that lives as long as the built provider. The
 * container builds that instance and its constructor dependencies on first request, so the order
 * of these calls does not matter, but every dependency must be registered somewhere before it is
 * resolved. If the same service type is registered twice, a single-instance lookup returns the
 * later registration.
 */
using System;
using Application.Services.Actions.UserInputPrompts;
using GUI.Services;
using GUI.Services.ActionButtonFactories;
using GUI.Services.Project;
using GUI.Services.ProjectItemVmFactories;
using GUI.Services.Tabs;
using GUI.Services.UserInputPrompts;
using GUI.ViewModels;
using GUI.ViewModels.DialogWindows;
using GUI.ViewModels.Graphing;
using GUI.ViewModels.MainSection;
using GUI.ViewModels.ProjectItems;
using GUI.ViewModels.ProjectSection;
using GUI.ViewModels.RibbonSection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NLog;
using NLog.Extensions.Logging;

namespace GUI;

/// <summary>
/// Declared static so its methods can be extension methods on IServiceCollection, which allows the
/// fluent chaining of the registration groups.
/// </summary>
public static class ServiceRegister
{
    /// <summary>
    /// Registers the top-level view models for the main window, ribbon, project section, main
    /// section, sidebar, status bar and loading overlay, plus two legend-location factories.
    /// Because they are singletons, every consumer that injects one of these interfaces gets the
    /// same view model, and any state it holds persists for the whole run rather than being rebuilt
    /// per window or per use.
    /// </summary>
    public static IServiceCollection RegisterViewModels(this IServiceCollection serviceCollection) => serviceCollection
        .AddSingleton<IMainWindowViewModel, MainWindowViewModel>()
        .AddSingleton<ILoadingPromptOverlayViewModel, LoadingPromptOverlayViewModel>()
        .AddSingleton<ILegendLocationButtonFactory, LegendLocationButtonFactory>()
        .AddSingleton<ILegendLocationViewModelFactory, LegendLocationViewModelFactory>()
        .AddSingleton<IMenuSidebarViewModel, MenuSidebarViewModel>()
        .AddSingleton<IRibbonSectionViewModel, RibbonSectionViewModel>()
        .AddSingleton<IProjectSectionViewModel, ProjectSectionViewModel>()
        .AddSingleton<IStatusBarViewModel, StatusBarViewModel>()
        .AddSingleton<IMainSectionViewModel, MainSectionViewModel>();

    /// <summary>
    /// Registers the desktop-side implementations: user input prompts, button and view model
    /// factories, dialog and window services, the tab system, clipboard access and widget display.
    /// Several of these implement interfaces declared in the Application or IdsInfrastructure
    /// namespaces, which is how those layers reach the UI without depending on GUI types.
    /// </summary>
    public static IServiceCollection RegisterGuiServices(this IServiceCollection serviceCollection)
    {
        // ITabDisplayService is not given its own instance. Its factory resolves
        // IdsInfrastructure's ITabService and casts the result to TabDisplayService, so both
        // interfaces share one TabDisplayService object. The factory runs only at resolution time,
        // which is why it can appear before the ITabService registration. If ITabService were ever
        // mapped to a different class, that cast would throw InvalidCastException on first
        // resolution of ITabDisplayService. UiSynchronizationContext is registered under the
        // framework SynchronizationContext type, so anything that injects SynchronizationContext
        // receives this one. MainWindowContainerService is registered by its class only, so it can
        // be injected only by that concrete type.
        return serviceCollection
            .AddSingleton<IUserEditNamePrompt, UserEditNamePrompt>()
            .AddSingleton<IUserSelectArchivesToImportPrompt, UserSelectArchivesToImportPrompt>()
            .AddSingleton<IUserSelectProjectFromMultiplePrompt, UserSelectProjectFromMultiplePrompt>()
            .AddSingleton<IUserChooseImportPlotPrompt, UserChooseImportPlotPrompt>()
            .AddSingleton<IUserKeepCancelledImportPrompt, UserKeepCancelledImportPrompt>()
            .AddSingleton<IUserConvertArchivePrompt, UserConvertArchivePrompt>()
            .AddSingleton<IUserAcknowledgeProjectUpgradePrompt, Services.UserInputPrompts.UserAcknowledgeProjectUpgradePrompt>()
            .AddSingleton<IRecoverLastProjectPrompt, RecoverLastProjectPrompt>()
            .AddSingleton<IExecutableVersioningInformationService, ExecutableVersioningInformationService>()
            .AddSingleton<IdsInfrastructure.Services.Windows.IFileLauncherService, FileLauncherService>()
            .AddSingleton<IdsInfrastructure.Services.Reports.IReportHistogramImageService, Services.Reports.ReportHistogramImageService>()
            .AddSingleton<IUserSelectReportPdfPathPrompt, UserSelectReportPdfPathPrompt>()
            .AddSingleton<IUserSelectBlockadeSummaryCsvPathPrompt, UserSelectBlockadeSummaryCsvPathPrompt>()
            .AddSingleton<IRibbonDropdownButtonViewModelFactory, RibbonDropdownButtonViewModelFactory>()
            .AddSingleton<IButtonViewModelFactory, ButtonViewModelFactory>()
            .AddSingleton<IdsInfrastructure.Services.Widget.IWidgetContextFactory, IdsInfrastructure.Services.Widget.WidgetContextFactory>()
            .AddSingleton<IProjectItemGraphCustomisationViewModelFactory, ProjectItemGraphCustomisationViewModelFactory>()
            .AddSingleton<IDisplayItemInWidgetButtonFactory, DisplayItemInWidgetButtonFactory>()
            .AddSingleton<IDialogWindowViewModelFactory, DialogWindowViewModelFactory>()
            .AddSingleton<System.Threading.SynchronizationContext, Utilities.UiSynchronizationContext>()
            .AddSingleton<IClipboardService, ClipboardService>()
            .AddSingleton<Utilities.MainWindowContainerService>()
            .AddSingleton<IdsInfrastructure.Services.Windows.IImportRecordingsWindowService, ImportRecordingsWindowService>()
            .AddSingleton<GUI.Services.UserInputPrompts.IUserUnsavedChangesPrompt, Services.UserInputPrompts.UserUnsavedChangesPrompt>()
            .AddSingleton<IdsInfrastructure.Services.Windows.ILoadingPromptDialogWindowService, LoadingPromptDialogWindowService>()
            .AddSingleton<IdsInfrastructure.Services.Windows.IErrorDialogWindowService, ErrorDialogWindowService>()
            .AddSingleton<Services.Widgets.IWidgetViewModelFactory, Services.Widgets.WidgetViewModelFactory>()
            .AddSingleton<IdsInfrastructure.Services.Tabs.IImportPlotTargets, IdsInfrastructure.Services.Tabs.ImportPlotTargets>()
            .AddSingleton<IRecentGraphTabs, RecentGraphTabs>()
            .AddSingleton<ITabDisplayService, TabDisplayService>(a => (TabDisplayService)a.GetRequiredService<IdsInfrastructure.Services.Tabs.ITabService>())
            .AddSingleton<IdsInfrastructure.Services.Tabs.ITabService, TabDisplayService>()
            .AddSingleton<ITabContainer, TabContainer>()
            .AddSingleton<IProjectSectionItemViewModelFactory, ProjectSectionItemViewModelFactory>()
            .AddSingleton<ICalibratedMeasurementSelectionViewModelFactory, CalibratedMeasurementSelectionViewModelFactory>()
            .AddSingleton<Services.PredicateClauses.IPredicateClauseViewModelFactory, Services.PredicateClauses.PredicateClauseViewModelFactory>()
            .AddSingleton<IMultiSelectProjectItemViewModelFactory, MultiSelectProjectItemViewModelFactory>()
            .AddSingleton<IFailedConditionsIndicatorViewModelFactory, FailedConditionsIndicatorViewModelFactory>()
            .AddSingleton<IProjectDisplayService, ProjectDisplayService>()
            .AddSingleton<Application.Services.Actions.ProjectItemActions.IWidgetDisplayService, Services.Widgets.WidgetDisplayService>()
            .AddSingleton<IRightClickProjectItemActionListFactory, RightClickProjectItemActionListFactory>()
            .AddSingleton<IRibbonButtonFactory, RibbonButtonFactory>();
    }

    /// <summary>
    /// Registers the application-layer use cases, which are the actions invoked from the UI,
    /// together with the prompts those actions call, the background task factory and a domain event
    /// handler. Most actions are registered by their concrete class, so a consumer must name the
    /// class itself. The few mapped to interfaces, such as IOpenProjectAction or
    /// ICloseProgramAction, can be injected through those interfaces.
    /// </summary>
    public static IServiceCollection RegisterApplicationServices(this IServiceCollection serviceCollection)
    {
        // Registering a class and registering an interface are separate entries in the container.
        // A type added here only as a class cannot be obtained through any interface it
        // implements, and a type added only under an interface cannot be obtained by its class
        // name.
        return serviceCollection
            .AddSingleton<IUserSelectSummaryStatsCsvDirectoryPrompt, Services.UserInputPrompts.UserSelectSummaryStatsCsvDirectoryPrompt>()
            .AddSingleton<Application.Services.Actions.WidgetActions.UpdateScatterPlotConfigAction>()
            .AddSingleton<Application.Services.Actions.WidgetActions.UpdateHistogramConfigAction>()
            .AddSingleton<Application.Services.Actions.WidgetActions.RemoveProjectItemFromWidgetAction>()
            .AddSingleton<Application.Services.Actions.WidgetActions.AddProjectItemToWidgetAction>()
            .AddSingleton<IUserSelectProjectDirectoryPrompt, Services.UserInputPrompts.UserSelectProjectDirectoryPrompt>()
            .AddSingleton<IUserDefineNewCalibratedMeasurementPrompt, Services.UserInputPrompts.UserDefineNewCalibratedMeasurementPrompt>()
            .AddSingleton<Application.Services.UserInputPrompts.IUserEditExistingRecordingPrompt, UserEditExistingRecordingPrompt>()
            .AddSingleton<Application.Services.Actions.ProjectItemActions.EditRecordingAction>()
            .AddSingleton<Application.Services.Actions.ProjectActions.CreateRecordingAction>()
            .AddSingleton<Application.Services.Actions.ProjectActions.ICreateRecordingAction, Application.Services.Actions.ProjectActions.CreateRecordingAction>()
            .AddSingleton<IUserDefineMeasurementSubsetPrompt, Services.UserInputPrompts.UserDefineMeasurementSubsetPrompt>()
            .AddSingleton<IUserDeleteProjectItemPrompt, Services.UserInputPrompts.UserDeleteProjectItemPrompt>()
            .AddSingleton<IUserDefineFilterPrompt, UserDefineMeasurementFilterPrompt>()
            .AddSingleton<IdsInfrastructure.Services.BackgroundTasks.IBackgroundTaskFactory, Application.Services.BackgroundTasks.BackgroundTaskFactory>()
            .AddSingleton<Application.Services.Actions.ProjectItemActions.GenerateCalibratedMeasurementReportAction>()
            .AddSingleton<Application.Services.Actions.ProjectActions.ExportAllStatisticsAction>()
            .AddSingleton<Application.Services.Actions.ProjectActions.ICloseProgramAction, Application.Services.Actions.ProjectActions.CloseProgramAction>()
            .AddSingleton<Application.Services.Actions.ProjectItemActions.RenameProjectItemAction>()
            .AddSingleton<Application.Services.Actions.ProjectItemActions.UpdateMeasurementSubsetFilterAction>()
            .AddSingleton<Application.Services.Actions.ProjectItemActions.SetCalibratedMeasurementFilterAction>()
            .AddSingleton<Application.Services.Actions.ProjectItemActions.SetRecordingFilterAction>()
            .AddSingleton<Application.Services.Actions.ProjectItemActions.IReorderRecordingAction, Application.Services.Actions.ProjectItemActions.ReorderRecordingAction>()
            .AddSingleton<Application.Services.Actions.ProjectItemActions.ProjectItemDeleter>()
            .AddSingleton<Application.Services.Actions.ProjectItemActions.MultiDeleteProjectItemsAction>()
            .AddSingleton<Application.Services.Actions.ProjectItemActions.DeleteProjectItemAction>()
            .AddSingleton<Application.Services.Actions.ProjectItemActions.CreateMeasurementSubsetAction>()
            .AddSingleton<Application.Services.Actions.ProjectActions.CalibrateAction>()
            .AddSingleton<Application.Services.Actions.StartupAction>()
            .AddSingleton<Application.Services.Actions.ProjectActions.SaveProjectAction>()
            .AddSingleton<Application.Services.Actions.ProjectActions.ProjectItemGraphConfigurationService>()
            .AddSingleton<Application.Services.Actions.WidgetActions.IRenamePlotTitleAction, Application.Services.Actions.WidgetActions.RenamePlotTitleAction>()
            .AddSingleton<Application.Services.Actions.ProjectActions.IEditProjectNameAction, Application.Services.Actions.ProjectActions.EditProjectNameAction>()
            .AddSingleton<Application.Services.Actions.ProjectActions.IOpenProjectAction, Application.Services.Actions.ProjectActions.OpenProjectAction>()
            .AddSingleton<Application.Services.Actions.ProjectActions.ICheckCalibrationConfigValidityAction, Application.Services.Actions.ProjectActions.CheckCalibrationConfigValidityAction>()
            .AddSingleton<Application.Services.Actions.ProjectActions.IImportRecordingsAction, Application.Services.Actions.ProjectActions.ImportRecordingsAction>()
            .AddSingleton<Application.Services.DomainEventHandlers.CalibratedMeasurementDeletedEventHandler>()
            ;
    }

    /// <summary>
    /// Registers the domain and data-access services: calibration configuration validation and its
    /// hard and soft condition checks, repository and unit-of-work factories, project item naming
    /// and summaries, recording, measurement and blockade factories, trace analysis factories, and
    /// the graph and widget data services.
    /// </summary>
    public static IServiceCollection RegisterDomainServices(this IServiceCollection serviceCollection)
    {
        // Most entries map an interface declared in one namespace to an implementation in another,
        // for example the IdsInfrastructure IFilterService interface to the FilterService class in
        // the ProjectItems.Filters namespace. Consumers depend only on the interface, so switching
        // implementation means changing one line here. Repository factories such as
        // MeasurementRepositoryFactory and BlockadeRepositoryFactory are registered by class only,
        // while particle repositories go through IParticleRepositoryFactory. Data access is
        // reached through these factories and IUnitOfWorkFactory (implemented by
        // LocalDbUnitOfWorkFactory), so no repository or unit of work is itself registered as a
        // singleton here.
        return serviceCollection
            .AddSingleton<WellaRia.Services.Measurements.Calibration.Validation.ICalibrationConfigurationFormValidationService, WellaRia.Services.Measurements.Calibration.Validation.CalibrationConfigurationFromValidationService>()
            .AddSingleton<WellaRia.Services.Measurements.Calibration.Validation.IDataQualityService, WellaRia.Services.Measurements.Calibration.Validation.DataQualityService>()
            .AddSingleton<WellaRia.Services.Recordings.ISAndZRecordingService, WellaRia.Services.Recordings.SAndZRecordingService>()
            .AddSingleton<WellaRia.Entities.Measurements.Calibration.Validation.SharedHardConditionsService>()
            .AddSingleton<WellaRia.Services.Measurements.Calibration.Validation.SharedSoftConditionsService>()
            .AddSingleton<WellaRia.Services.Measurements.Calibration.Validation.SizeAndZetaSoftConditionsService>()
            .AddSingleton<WellaRia.Services.Measurements.Calibration.Validation.SizeAndZetaHardConditionsService>()
            .AddSingleton<WellaRia.Services.Measurements.Calibration.Validation.SizeAndConcentrationSoftConditionsService>()
            .AddSingleton<WellaRia.Services.Measurements.Calibration.Validation.SizeAndConcentrationHardConditionsService>()
            .AddSingleton<IdsInfrastructure.Services.Repositories.QueryServices.IQueryExpressionService, IdsInfrastructure.Services.Repositories.QueryServices.QueryExpressionService>()
            .AddSingleton<IdsInfrastructure.DataStructures.Widgets.Graphing.IColourGenerator, IdsInfrastructure.DataStructures.Widgets.Graphing.ColourGenerator>()
            .AddSingleton<IdsInfrastructure.Services.ProjectItems.Filters.IFilterClauseService, IdsInfrastructure.Services.ProjectItems.Filters.FilterClauseService>()
            .AddSingleton<IdsInfrastructure.Services.Filters.IFilterService, IdsInfrastructure.Services.ProjectItems.Filters.FilterService>()
            .AddSingleton<IdsInfrastructure.Services.Repositories.MeasurementRepositoryFactory>()
            .AddSingleton<IdsInfrastructure.Services.Widget.Graphing.IProjectItemGraphConfigServiceFactory, IdsInfrastructure.Services.Widget.Graphing.ProjectItemGraphConfigServiceFactory>()
            .AddSingleton<IdsInfrastructure.Services.Repositories.RecordingRepositoryFactory>()
            .AddSingleton<IdsInfrastructure.Services.Repositories.IParticleRepositoryFactory, IdsInfrastructure.Services.Repositories.ParticleRepositoryFactory>()
            .AddSingleton<IdsInfrastructure.Services.Repositories.BlockadeRepositoryFactory>()
            .AddSingleton<IdsInfrastructure.Services.Repositories.IUnitOfWorkFactory, IdsInfrastructure.Services.Repositories.LocalDbUnitOfWorkFactory>()
            .AddSingleton<WellaRia.Services.ProjectItem.IProjectItemSummaryFactory, WellaRia.Services.ProjectItem.ProjectItemSummaryFactory>()
            .AddSingleton<WellaRia.Services.Recordings.IRecordingConfigurationFactory, WellaRia.Services.Recordings.RecordingConfigurationFactory>()
            .AddSingleton<WellaRia.Services.ProjectItem.IProjectItemNameService, WellaRia.Services.ProjectItem.ProjectItemNameService>()
            .AddSingleton<WellaRia.Services.Recordings.IRecordingFactory, WellaRia.Services.Recordings.RecordingFactory>()
            .AddSingleton<WellaRia.Services.TraceAnalysis.IBlockadeFactory, WellaRia.Services.TraceAnalysis.BlockadeFactory>()
            .AddSingleton<WelraVel.TraceAnalysis.TraceAnalysisServiceFactory>()
            .AddSingleton<WellaRia.Services.TraceAnalysis.ITraceProcessingServiceFactory, IdsInfrastructure.Services.TraceAnalysis.TraceProcessingServiceFactory>()
            .AddSingleton<WellaRia.Services.ProjectItem.IProjectItemOperationFactory, WellaRia.Services.ProjectItem.ProjectItemOperationFactory>()
            .AddSingleton<WellaRia.Services.Measurements.ICalibratedMeasurementLifeCycleService, WellaRia.Services.Measurements.CalibratedMeasurementLifeCycleService>()
            .AddSingleton<WellaRia.Services.Projects.SummaryStatsDataService>()
            .AddSingleton<WellaRia.Services.Measurements.IMeasurementFactory, WellaRia.Services.Measurements.MeasurementFactory>()
            .AddSingleton<WellaRia.Services.Measurements.ICalibratedMeasurementFactory, WellaRia.Services.Measurements.CalibratedMeasurementFactory>()
            .AddSingleton<WellaRia.Services.Measurements.Calibration.ICalibrationServiceFactory, WellaRia.Services.Measurements.Calibration.CalibrationServiceFactory>()
            .AddSingleton<IdsInfrastructure.Services.Widget.IGraphConfigurationService, IdsInfrastructure.Services.Widget.GraphConfigurationService>()
            .AddSingleton<IdsInfrastructure.Services.Widget.IProjectItemGraphConfigFactory, IdsInfrastructure.Services.Widget.GraphConfigFactory>()
            .AddSingleton<IdsInfrastructure.Services.Widget.Graphing.IWidgetDataServiceFactory, IdsInfrastructure.Services.Widget.Graphing.WidgetDataServiceFactory>()
            .AddSingleton<WellaRia.Services.Widgets.IBlockadeSummaryDataHelper, WellaRia.Services.Widgets.BlockadeSummaryDataHelper>();
    }

    /// <summary>
    /// Registers all infrastructure/third party services
    /// </summary>
    public static IServiceCollection RegisterInfrastructureServices(this IServiceCollection serviceCollection)
    {
        // Among these, IProjectContext is a singleton, so every service sees the same
        // current-project state through it. System.IO.Abstractions' IFileSystem is mapped to its
        // real FileSystem, so code that injects IFileSystem touches disk only through this
        // registration and can be given another implementation instead. ProjectModifiedWatcher and
        // RightClickProjectItemActionListFactory are added by class here, which is separate from
        // the interface registration of the latter in RegisterGuiServices.
        return serviceCollection
            .AddSingleton<ValmemexCommon.Lannerel.Archive.ArchiveManager.IArchiveFileManager, ValmemexCommon.Lannerel.Archive.ArchiveManager.LannerelArchiveFileManager>()
            .AddSingleton<WellaRia.Services.Projects.IProjectContext, IdsInfrastructure.Services.Project.ProjectContext>()
            .AddSingleton<IdsInfrastructure.Services.Project.IProjectFactory, IdsInfrastructure.Services.Project.ProjectFactory>()
            .AddSingleton<IdsInfrastructure.Services.Directories.IProjectDirectoryFactory, IdsInfrastructure.Services.Directories.ProjectDirectoryFactory>()
            .AddSingleton<IdsInfrastructure.Services.Directories.IWorkingDirectoryFactory, IdsInfrastructure.Services.Directories.WorkingDirectoryFactory>()
            .AddSingleton<IdsInfrastructure.Services.IdsConfiguration.IUserConfigFactory, IdsInfrastructure.Services.IdsConfiguration.UserConfigFactory>()
            .AddSingleton<IdsInfrastructure.Services.IdsConfiguration.IUserConfigRepository, IdsInfrastructure.Services.IdsConfiguration.UserConfigRepository>()
            .AddSingleton<Application.Services.DomainEventHandlers.ProjectModifiedWatcher>()
            .AddSingleton<ValmemexCommon.Files.IValmemexFileHandleService, ValmemexCommon.Files.ValmemexFileHandleService>()
            .AddSingleton<Domain.Services.DomainEvents.IDomainEventPublisher, IdsInfrastructure.Services.DomainEventPublisher>()
            .AddSingleton<IdsInfrastructure.Services.BackgroundTasks.IBackgroundTaskService, IdsInfrastructure.Services.BackgroundTasks.BackgroundTaskService>()
            .AddSingleton<WellaRia.Services.ProjectItem.IProjectItemHandleService, IdsInfrastructure.Services.ProjectItems.ProjectItemHandleService>()
            .AddSingleton<IdsInfrastructure.Services.ProjectItems.ISelectedProjectItemsService, IdsInfrastructure.Services.ProjectItems.SelectedProjectItemsService>()
            .AddSingleton<IdsInfrastructure.Services.ProjectItems.ISelectedProjectItemService, IdsInfrastructure.Services.ProjectItems.SelectedProjectItemService>()
            .AddSingleton<ValmemexCommon.Lannerel.Archive.ArchiveManager.IArchiveFileFactory, ValmemexCommon.Lannerel.Archive.ArchiveManager.ArchiveFileFactory>()
            .AddSingleton<RightClickProjectItemActionListFactory>()
            .AddSingleton<IdsInfrastructure.Services.Reports.ICalibratedMeasurementReportWriter, IdsInfrastructure.Services.Reports.CalibratedMeasurementReportWriter>()
            .AddSingleton<IdsInfrastructure.Services.Reports.ICalibratedMeasurementReportDataService, IdsInfrastructure.Services.Reports.CalibratedMeasurementReportDataService>()
            .AddSingleton<WellaRia.Services.Widgets.ISummaryStatsCsvWriterFactory, IdsInfrastructure.Services.Widget.SummaryStatsCsvWriterFactory>()
            .AddSingleton<WellaRia.Services.Widget.IBlockadeSummaryCsvWriterFactory, IdsInfrastructure.Services.Widget.BlockadeSummaryCsvWriterFactory>()
            .AddSingleton<System.IO.Abstractions.IFileSystem, System.IO.Abstractions.FileSystem>()
            ;
    }
    
    /// <summary>
    /// Configures NLog to write to a timestamped file, then routes Microsoft.Extensions.Logging
    /// through NLog. Any ILogger or ILogger&lt;T&gt; resolved from the container therefore writes
    /// to that file.
    /// </summary>
    public static IServiceCollection ConfigureLogging(this IServiceCollection serviceCollection)
    {
        // The path is built from the user's roaming ApplicationData folder, which
        // SpecialFolderOption.Create creates if it is missing, followed by fixed subfolders and a
        // Logs folder. The file name embeds the local start time to the second in the pattern
        // IDS2-yyyy-MM-dd-HH-mm-ss.log, so each run normally gets its own file. Two runs started
        // within the same second would compute the same name.
        var logFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "Belvonia", "IDS2", "Logs", $"IDS2-{DateTime.Now:yyyy-MM-dd-HH-mm-ss}.log");
        
        // LogManager.Setup acts on NLog's global LogManager, so this configuration also applies to
        // loggers obtained directly from NLog rather than through the container. The returned
        // setup is kept so the same LogFactory configuration can be handed to AddNLog below.
        var setup = NLog.LogManager
            .Setup()
            .LoadConfiguration(builder =>
            {
                // The "*" pattern matches every logger name. Events at Debug and above are written
                // and Trace is dropped. Each line holds the timestamp, the upper-cased level, the
                // logger's short name and the message. Any exception is rendered with ToString and
                // its Data entries, following up to 10 inner exceptions. keepFileOpen holds the
                // file handle open for the run instead of reopening it on every write.
                builder.ForLogger("*")
                    .FilterMinLevel(NLog.LogLevel.Debug)
                    .WriteToFile(
                        fileName: logFilePath,
                        layout: "${longdate}|${level:uppercase=true}|${logger:shortName=true}|${message} ${exception:format=toString,Data:maxInnerExceptionLevel=10}",
                        keepFileOpen: true);
            });

        // ClearProviders removes any logging providers added to this builder earlier, so NLog
        // becomes the only sink. AddNLog is given the configuration built above, so ILogger output
        // follows the same file target, level filter and layout.
        return serviceCollection.AddLogging(
            loggingBuilder => loggingBuilder
                .ClearProviders()
                .AddNLog(setup.LogFactory.Configuration));
    }
}
