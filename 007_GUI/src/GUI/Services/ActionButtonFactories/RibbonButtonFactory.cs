/*
 * Builds the view models for the ribbon's single-click buttons, each pairing a fixed label and an
 * icon loaded from the application's embedded assets with the action that the button runs. Most
 * buttons reuse one action instance that the constructor receives and stores, so every button made
 * for that action shares the same object. The two widget buttons are the exception: for each call
 * they build a fresh chain made of a widget context, a single-item display action and a multi-item
 * display action that wraps it. The many services held here are only passed through to those
 * widget actions and to the button view models; this class does not call them itself.
 */
using Application.Services.Actions.ProjectActions;
using Application.Services.Actions.ProjectItemActions;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Domain.Services.DomainEvents;
using GUI.ViewModels;
using GUI.ViewModels.ProjectItemActionButtons;
using WellaRia.Other.Widgets;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using IdsInfrastructure.Services.ProjectItems;
using GUI.Services.Project;
using IdsInfrastructure.Services.Widget;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;
using System.Threading;

namespace GUI.Services.ActionButtonFactories
{
    /// <summary>
    /// Contains methods for the creation of <see cref="IButtonViewModel"/> instances which have a command to execute the appropriate  <see cref="IProjectAction"/> instance stored in the <see cref="Ribbon"/>
    /// </summary>
    public class RibbonButtonFactory : IRibbonButtonFactory
    {
        #region Fields
        /// <inheritdoc cref="SaveProjectAction"/>
        private readonly SaveProjectAction saveProjectAction;

        /// <inheritdoc cref="EditRecordingAction"/>
        private readonly EditRecordingAction editRecordingAction;

        /// <inheritdoc cref="CalibrateAction"/>
        private readonly CalibrateAction calibrateAction;

        /// <inheritdoc cref="CreateMeasurementSubsetAction"/>
        private readonly CreateMeasurementSubsetAction createMeasurementSubsetAction;

        /// <inheritdoc cref="DeleteProjectItemAction"/>
        private readonly DeleteProjectItemAction deleteProjectItemAction;

        /// <inheritdoc cref="SetRecordingFilterAction"/>
        private readonly SetRecordingFilterAction setRecordingFilterAction;

        /// <inheritdoc cref="SetCalibratedMeasurementFilterAction"/>
        private readonly SetCalibratedMeasurementFilterAction setCalibratedMeasurementFilterAction;

        /// <inheritdoc cref="UpdateMeasurementSubsetFilterAction"/>
        private readonly UpdateMeasurementSubsetFilterAction updateMeasurementSubsetFilterAction;

        /// <inheritdoc cref="ExportAllStatisticsAction"/>
        private readonly ExportAllStatisticsAction exportAllStatisticsAction;

        /// <inheritdoc cref="GenerateCalibratedMeasurementReportAction"/>
        private readonly GenerateCalibratedMeasurementReportAction generateCalibratedMeasurementReportAction;

        /// <inheritdoc cref="OpenProjectAction"/>
        private readonly IOpenProjectAction openProjectAction;

        /// <inheritdoc cref="ImportRecordingsAction"/>
        private readonly IImportRecordingsAction importRecordingsAction;
        #endregion

        #region Services
        /// <inheritdoc cref="IWidgetContextFactory"/>
        private readonly IWidgetContextFactory widgetContextFactory;

        /// <inheritdoc cref="IProjectContext"/>
        private readonly IProjectContext projectContext;

        /// <inheritdoc cref="ISelectedProjectItemService"/>
        private readonly ISelectedProjectItemService selectedProjectItemService;

        /// <inheritdoc cref="ISelectedProjectItemsService"/>
        private readonly ISelectedProjectItemsService selectedProjectItemsService;

        /// <inheritdoc cref="IWidgetDisplayService"/>
        private readonly IWidgetDisplayService widgetDisplayService;

        /// <inheritdoc cref="IProjectDisplayService"/>
        private readonly IProjectDisplayService projectDisplayService;

        /// <summary>
        /// A <see cref="SynchronizationContext"/> which references the main UI thread
        /// </summary>
        private readonly SynchronizationContext uiSynchronizationContext;

        /// <inheritdoc cref="IProjectItemHandleService"/>
        private readonly IProjectItemHandleService projectItemHandleService;

        /// <inheritdoc cref="IDomainEventPublisher"/>
        private readonly IDomainEventPublisher domainEventPublisher;

        /// <inheritdoc cref="ILoadingPromptDialogWindowService"/>
        private readonly ILoadingPromptDialogWindowService loadingPrompt;

        /// <inheritdoc cref="IErrorDialogWindowService"/>
        private readonly IErrorDialogWindowService errorDialog;
        #endregion

        #region Loggers
        /// <inheritdoc cref="DisplayWidgetAction"/>
        private readonly ILogger<DisplayWidgetAction> logger;

        /// <inheritdoc cref="MultiDisplayWidgetAction"/>
        private readonly ILogger<MultiDisplayWidgetAction> multiDisplayLogger;
        #endregion

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="RibbonButtonFactory"/> class
        /// </summary>
        /// <param name="saveProjectAction">An instance of the <see cref="SaveProjectAction"/> class.</param>
        /// <param name="editRecordingAction">An instance of the <see cref="EditRecordingAction"/> class.</param>
        /// <param name="calibrateAction">An instance of the <see cref="CalibrateAction"/> class.</param>
        /// <param name="createMeasurementSubsetAction">An instance of the <see cref="CreateMeasurementSubsetAction"/> class.</param>
        /// <param name="deleteProjectItemAction">An instance of the <see cref="DeleteProjectItemAction"/> class.</param>
        /// <param name="setRecordingFilterAction">An instance of the <see cref="SetRecordingFilterAction"/> class.</param>
        /// <param name="setCalibratedMeasurementFilterAction">An instance of the <see cref="SetCalibratedMeasurementFilterAction"/> class.</param>
        /// <param name="updateMeasurementSubsetFilterAction">An instance of the <see cref="UpdateMeasurementSubsetFilterAction"/> class.</param>
        /// <param name="exportAllStatisticsAction">An instance of the <see cref="ExportAllStatisticsAction"/> class.</param>
        /// <param name="generateReportAction">An instance of the <see cref="GenerateCalibratedMeasurementReportAction"/> class.</param>
        /// <param name="openProjectAction">An instance of the <see cref="OpenProjectAction"/> class.</param>
        /// <param name="importRecordingsAction">An instance of the <see cref="ImportRecordingsAction"/> class.</param>
        /// <param name="widgetContextFactory">An instance of the <see cref="IWidgetContextFactory"/> interface.</param>
        /// <param name="logger">An instance of the <see cref="ILogger{DisplayWidgetAction}"/> interface.</param>
        /// <param name="projectContext">An instance of the <see cref="IProjectContext"/> interface.</param>
        /// <param name="selectedProjectItemService">An instance of the <see cref="ISelectedProjectItemService"/> interface.</param>
        /// <param name="selectedProjectItemsService">An instance of the <see cref="ISelectedProjectItemsService"/> interface.</param>
        /// <param name="uiSynchronizationContext">An instance of the <see cref="SynchronizationContext"/> class.</param>
        /// <param name="projectItemHandleService">An instance of the <see cref="IProjectItemHandleService"/> interface.</param>
        /// <param name="domainEventPublisher">An instance of the <see cref="IDomainEventPublisher"/> interface.</param>
        /// <param name="loadingPrompt">An instance of the <see cref="ILoadingPromptDialogWindowService"/> interface.</param>
        /// <param name="errorDialog">An instance of the <see cref="IErrorDialogWindowService"/> interface.</param>
        /// <param name="multiDisplayLogger">An instance of the <see cref="ILogger{MultiDisplayWidgetAction}"/> class.</param>
        /// <param name="widgetDisplayService">An instance of the <see cref="IWidgetDisplayService"/> interface.</param>
        /// <param name="projectDisplayService">An instance of the <see cref="IProjectDisplayService"/> interface.</param>
        public RibbonButtonFactory(SaveProjectAction saveProjectAction, EditRecordingAction editRecordingAction, CalibrateAction calibrateAction, CreateMeasurementSubsetAction createMeasurementSubsetAction, DeleteProjectItemAction deleteProjectItemAction, SetRecordingFilterAction setRecordingFilterAction, SetCalibratedMeasurementFilterAction setCalibratedMeasurementFilterAction, UpdateMeasurementSubsetFilterAction updateMeasurementSubsetFilterAction, ExportAllStatisticsAction exportAllStatisticsAction, GenerateCalibratedMeasurementReportAction generateReportAction, IOpenProjectAction openProjectAction, IImportRecordingsAction importRecordingsAction, IWidgetContextFactory widgetContextFactory, IProjectContext projectContext, ISelectedProjectItemService selectedProjectItemService, ISelectedProjectItemsService selectedProjectItemsService, IWidgetDisplayService widgetDisplayService, IProjectDisplayService projectDisplayService, SynchronizationContext uiSynchronizationContext, IProjectItemHandleService projectItemHandleService, IDomainEventPublisher domainEventPublisher, ILoadingPromptDialogWindowService loadingPrompt, IErrorDialogWindowService errorDialog, ILogger<DisplayWidgetAction> logger, ILogger<MultiDisplayWidgetAction> multiDisplayLogger)
        {
            // Stores each dependency as given, with no null checks, so a missing registration only
            // shows up later, when a button that needs it is built or clicked. Note that the
            // parameter generateReportAction is stored in the field
            // generateCalibratedMeasurementReportAction. The stored action instances are shared by
            // every button this factory creates, so any state an action keeps is seen by all of
            // its buttons.
            this.saveProjectAction = saveProjectAction;
            this.editRecordingAction = editRecordingAction;
            this.calibrateAction = calibrateAction;
            this.createMeasurementSubsetAction = createMeasurementSubsetAction;
            this.deleteProjectItemAction = deleteProjectItemAction;
            this.setRecordingFilterAction = setRecordingFilterAction;
            this.setCalibratedMeasurementFilterAction = setCalibratedMeasurementFilterAction;
            this.updateMeasurementSubsetFilterAction = updateMeasurementSubsetFilterAction;
            this.exportAllStatisticsAction = exportAllStatisticsAction;
            this.generateCalibratedMeasurementReportAction = generateReportAction;
            this.openProjectAction = openProjectAction;
            this.importRecordingsAction = importRecordingsAction;
            this.widgetContextFactory = widgetContextFactory;
            this.projectContext = projectContext;
            this.selectedProjectItemService = selectedProjectItemService;
            this.selectedProjectItemsService = selectedProjectItemsService;
            this.widgetDisplayService = widgetDisplayService;
            this.projectDisplayService = projectDisplayService;
            this.uiSynchronizationContext = uiSynchronizationContext;
            this.projectItemHandleService = projectItemHandleService;
            this.domainEventPublisher = domainEventPublisher;
            this.loadingPrompt = loadingPrompt;
            this.errorDialog = errorDialog;
            this.logger = logger;
            this.multiDisplayLogger = multiDisplayLogger;
        }
        #endregion

        #region Methods
        /// <inheritdoc cref="IRibbonButtonFactory.CreateEditRecordingActionButtonViewModel"/>
        public IButtonViewModel CreateEditRecordingActionButtonViewModel()
        { 
            // Each call opens the embedded resource and decodes a new Bitmap, so calling a factory
            // method twice gives two separate icon objects. A wrong avares path fails here, when
            // the button is built, not when it is drawn. The avares URI is relative to the GUI
            // assembly's Assets folder.
            Bitmap icon = new(AssetLoader.Open(new Uri("avares://GUI/Assets/EditIcon.png")));
            // The five-argument constructor gives the button only the single-selection service,
            // which sets it apart from the widget buttons further down that also receive the
            // multi-selection service. The domain event publisher is passed through to the view
            // model.
            return new RibbonButtonViewModel(selectedProjectItemService, domainEventPublisher, "Edit Recording", icon, editRecordingAction);
        }

        /// <inheritdoc cref="IRibbonButtonFactory.CreateOpenProjectActionButtonViewModel"/>
        public IButtonViewModel CreateOpenProjectActionButtonViewModel()
        {
            // Same shape as the edit button, but the action is held through its interface,
            // IOpenProjectAction, and not as a concrete class.
            Bitmap icon = new(AssetLoader.Open(new Uri("avares://GUI/Assets/Open_Project_icon.png")));
            // A single button serves both opening and creating a project, as its label shows; the
            // action object decides which of the two happens.
            return new RibbonButtonViewModel(selectedProjectItemService, domainEventPublisher, "Open / Create Project", icon, openProjectAction);
        }

        /// <inheritdoc cref="IRibbonButtonFactory.CreateImportRecordingsActionButtonViewModel"/>
        public IButtonViewModel CreateImportRecordingsActionButtonViewModel()

        {
            // The import action is also held through its interface, so it can be replaced in
            // registration without touching this method.
            Bitmap icon = new(AssetLoader.Open(new Uri("avares://GUI/Assets/Import_Recordings_icon.png")));
            return new RibbonButtonViewModel(selectedProjectItemService, domainEventPublisher, "Import Recordings", icon, importRecordingsAction);
        }

        /// <inheritdoc cref="IRibbonButtonFactory.CreateCalibrateMeasurementButtonViewModel"/>
        public IButtonViewModel CreateCalibrateMeasurementButtonViewModel()
        {
            // The icon file is separate from the label, so renaming one does not change the other.
            Bitmap icon = new(AssetLoader.Open(new Uri("avares://GUI/Assets/CalibrateIcon.png")));
            return new RibbonButtonViewModel(selectedProjectItemService, domainEventPublisher, "Calibrate Measurement", icon, calibrateAction);
        }

        /// <inheritdoc cref="IRibbonButtonFactory.CreateCreateMeasurementSubsetButtonViewModel"/>
        public IButtonViewModel CreateCreateMeasurementSubsetButtonViewModel()
        {
            // The icon path NewSubsetIcon.png is also used by the update-subset-filter button, so
            // the two buttons differ in label and action but look the same.
            Bitmap icon = new(AssetLoader.Open(new Uri("avares://GUI/Assets/NewSubsetIcon.png")));
            return new RibbonButtonViewModel(selectedProjectItemService, domainEventPublisher, "Create Measurement Subset", icon, createMeasurementSubsetAction);
        }

        /// <inheritdoc cref="IRibbonButtonFactory.CreateDeleteProjectItemButtonViewModel"/>
        public IButtonViewModel CreateDeleteProjectItemButtonViewModel()
        {
            // The space in the folder name is percent-encoded as %20 because the value is parsed
            // as a URI; a literal space would change how the path is read.
            Bitmap icon = new(AssetLoader.Open(new Uri("avares://GUI/Assets/Placeholder%20Assets/bacterium.png")));
            return new RibbonButtonViewModel(selectedProjectItemService, domainEventPublisher, "Delete Project Item", icon, deleteProjectItemAction);
        }

        /// <inheritdoc cref="IRibbonButtonFactory.CreateDisplayBlockadeSummaryDataButtonViewModel"/>
        public IButtonViewModel CreateDisplayBlockadeSummaryDataButtonViewModel()
        {
            // Unlike the buttons above, each call asks the widget context factory for a new
            // context. Two buttons built by two calls therefore never share widget state.
            BlockadeSummaryWidgetContext widgetContext = widgetContextFactory.CreateBlockadeSummaryWidgetContext();
            // The single-item display action receives the same new context, plus the
            // single-selection service and the logger typed for DisplayWidgetAction.
            DisplayWidgetAction displayWidgetAction = new(projectContext, selectedProjectItemService, projectItemHandleService, widgetDisplayService, widgetContext, widgetContextFactory, loadingPrompt, errorDialog, logger);
            // The multi-item action wraps the single-item action and receives the same context
            // object, so both work from one context. It also takes the UI SynchronizationContext
            // and the multi-selection service, which the single-item action is not given.
            MultiDisplayWidgetAction multiDisplayWidgetAction = new(selectedProjectItemsService, displayWidgetAction, widgetContext, widgetContextFactory, widgetDisplayService, projectDisplayService, uiSynchronizationContext, loadingPrompt, errorDialog, multiDisplayLogger);
            Bitmap icon = new(AssetLoader.Open(new Uri("avares://GUI/Assets/BlockadeSummaryIcon.png")));
            // The six-argument overload passes the multi-selection service last. The button runs
            // the multi-item action, not the inner single-item one.
            return new RibbonButtonViewModel(selectedProjectItemService, domainEventPublisher, "Display Blockade Summary Data", icon, multiDisplayWidgetAction, selectedProjectItemsService);
        }

        /// <inheritdoc cref="IRibbonButtonFactory.CreateDisplaySummaryStatsButtonViewModel"/>
        public IButtonViewModel CreateDisplaySummaryStatsButtonViewModel()
        {
            // The same three-step chain as the blockade summary button, but built around a
            // summary-statistics context. Each call again builds a separate context and separate
            // action objects.
            SummaryStatsWidgetContext widgetContext = widgetContextFactory.CreateSummaryStatsWidgetContext();
            // Order matters here: the single-item action must exist before the next line, because
            // the multi-item action takes it as an argument.
            DisplayWidgetAction displayWidgetAction = new(projectContext, selectedProjectItemService, projectItemHandleService, widgetDisplayService, widgetContext, widgetContextFactory, loadingPrompt, errorDialog, logger);
            MultiDisplayWidgetAction multiDisplayWidgetAction = new(selectedProjectItemsService, displayWidgetAction, widgetContext, widgetContextFactory, widgetDisplayService, projectDisplayService, uiSynchronizationContext, loadingPrompt, errorDialog, multiDisplayLogger);
            Bitmap icon = new(AssetLoader.Open(new Uri("avares://GUI/Assets/RecordingStatisticsIcon.png")));
            // As with the blockade summary button, the multi-selection service is passed so this
            // button knows about multi-item selection.
            return new RibbonButtonViewModel(selectedProjectItemService, domainEventPublisher, "Display Summary Statistics", icon, multiDisplayWidgetAction, selectedProjectItemsService);
        }

        /// <inheritdoc cref="IRibbonButtonFactory.CreateSetRecordingFilterButtonViewModel"/>
        public IButtonViewModel CreateSetRecordingFilterButtonViewModel()
        {
            // Three buttons use the label "Update Filter": this one, the calibrated-measurement
            // button and the measurement-subset button. Only the action and the icon tell them
            // apart.
            Bitmap icon = new(AssetLoader.Open(new Uri("avares://GUI/Assets/AddFilterIcon.png")));
            return new RibbonButtonViewModel(selectedProjectItemService, domainEventPublisher, "Update Filter", icon, setRecordingFilterAction);
        }

        /// <inheritdoc cref="IRibbonButtonFactory.CreateSetCalibratedMeasurementFilterButtonViewModel"/>
        public IButtonViewModel CreateSetCalibratedMeasurementFilterButtonViewModel()
        {
            // Uses the same icon file as the recording filter button. Since the label is also
            // identical, the two buttons look exactly alike, and only the action they run differs.
            Bitmap icon = new(AssetLoader.Open(new Uri("avares://GUI/Assets/AddFilterIcon.png")));
            return new RibbonButtonViewModel(selectedProjectItemService, domainEventPublisher, "Update Filter", icon, setCalibratedMeasurementFilterAction);
        }

        /// <inheritdoc cref="IRibbonButtonFactory.CreateUpdateMeasurementSubsetButtonViewModel"/>
        public IButtonViewModel CreateUpdateMeasurementSubsetButtonViewModel()
        {
            // This update-filter button shows the new-subset icon and not the add-filter icon.
            Bitmap icon = new(AssetLoader.Open(new Uri("avares://GUI/Assets/NewSubsetIcon.png")));
            return new RibbonButtonViewModel(selectedProjectItemService, domainEventPublisher, "Update Filter", icon, updateMeasurementSubsetFilterAction);
        }

        /// <inheritdoc cref="IRibbonButtonFactory.CreateSaveProjectButtonViewModel"/>
        public IButtonViewModel CreateSaveProjectButtonViewModel()
        {
            // Save keeps the concrete SaveProjectAction type that the constructor received.
            Bitmap icon = new(AssetLoader.Open(new Uri("avares://GUI/Assets/SaveIcon.png")));
            return new RibbonButtonViewModel(selectedProjectItemService, domainEventPublisher, "Save Project", icon, saveProjectAction);
        }

        /// <inheritdoc cref="IRibbonButtonFactory.CreateExportAllStatisticsButtonViewModel"/>
        public IButtonViewModel CreateExportAllStatisticsButtonViewModel()
        {
            // The action comes from the project actions injected into the constructor; the button
            // only passes it on to the view model.
            Bitmap icon = new(AssetLoader.Open(new Uri("avares://GUI/Assets/ExportIcon.png")));
            return new RibbonButtonViewModel(selectedProjectItemService, domainEventPublisher, "Export All Statistics", icon, exportAllStatisticsAction);
        }

        /// <inheritdoc cref="IRibbonButtonFactory.CreateGenerateReportButtonViewModel"/>
        public IButtonViewModel CreateGenerateReportButtonViewModel()
        {
            // The label says PDF report, but the action stored for it is the
            // calibrated-measurement report action, which the constructor took in through the
            // generateReportAction parameter.
            Bitmap icon = new(AssetLoader.Open(new Uri("avares://GUI/Assets/DisplayReportIcon.png")));
            return new RibbonButtonViewModel(selectedProjectItemService, domainEventPublisher, "Generate PDF Report", icon, generateCalibratedMeasurementReportAction);
        }
        #endregion
    }
}
