/*
 * Builds the ribbon's dropdown buttons for histograms and scatter plots, with one menu item for
 * each value of the matching chart-type enum. For each item it asks the graph configuration
 * service for a default configuration, turns that into a widget context, and wraps a single-item
 * display action inside a multi-item display action, all of which work from that one context. The
 * item is labelled with the chart type taken from the configuration, and the whole list is handed
 * to a dropdown view model together with an icon loaded from embedded assets. The two item methods
 * are also public, so other code can build a single item from a configuration it already has.
 */
using Application.Services.Actions.ProjectActions;
using Application.Services.Actions.ProjectItemActions;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using GUI.ViewModels.ProjectItemActionButtons;
using WellaRia;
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
    /// <inheritdoc cref="IRibbonDropdownButtonViewModelFactory"/>
    public class RibbonDropdownButtonViewModelFactory : IRibbonDropdownButtonViewModelFactory
    {
        #region Services
        /// <inheritdoc cref="IProjectContext"/>
        private readonly IProjectContext projectContext;

        /// <inheritdoc cref="ISelectedProjectItemService"/>
        private readonly ISelectedProjectItemService selectedProjectItemService;

        /// <inheritdoc cref="ISelectedProjectItemsService"/>
        private readonly ISelectedProjectItemsService selectedProjectItemsService;

        /// <inheritdoc cref="IWidgetDisplayService"/>
        private readonly IWidgetDisplayService widgetDisplayService;

        /// <inheritdoc cref="IWidgetContextFactory"/>
        private readonly IWidgetContextFactory widgetContextFactory;

        /// <inheritdoc cref="IProjectItemHandleService"/>
        private readonly IProjectItemHandleService projectItemHandleService;

        /// <inheritdoc cref="IGraphConfigurationService"/>
        private readonly IGraphConfigurationService graphConfigService;

        /// <inheritdoc cref="ILoadingPromptDialogWindowService"/>
        private readonly ILoadingPromptDialogWindowService loadingPrompt;

        /// <inheritdoc cref="IErrorDialogWindowService"/>
        private readonly IErrorDialogWindowService errorDialog;

        /// <inheritdoc cref="IProjectDisplayService"/>
        private readonly IProjectDisplayService projectDisplayService;

        /// <summary>
        /// A <see cref="SynchronizationContext"/> which references the main UI thread
        /// </summary>
        private readonly SynchronizationContext uiSynchronizationContext;
        #endregion

        #region Loggers
        /// <inheritdoc cref="DisplayWidgetAction"/>
        private readonly ILogger<DisplayWidgetAction> logger;

        /// <inheritdoc cref="MultiDisplayWidgetAction"/>
        private readonly ILogger<MultiDisplayWidgetAction> multiDisplayLogger;
        #endregion

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="RibbonDropdownButtonViewModelFactory"/> class
        /// </summary>
        /// <param name="projectContext">An instance of the <see cref="IProjectContext"/> interface</param>
        /// <param name="selectedProjectItemService">An instance of the <see cref="ISelectedProjectItemService"/> interface</param>
        /// <param name="selectedProjectItemsService">An instance of the <see cref="ISelectedProjectItemsService"/> interface</param>
        /// <param name="widgetDisplayService">An instance of the <see cref="IWidgetDisplayService"/> interface</param>
        /// <param name="widgetContextFactory">An instance of the <see cref="IWidgetContextFactory"/> class</param>
        /// <param name="projectItemHandleService">An instance of the <see cref="IProjectItemHandleService"/> interface</param>
        /// <param name="graphConfigurationService">An instance of the <see cref="IGraphConfigurationService"/> class</param>
        /// <param name="loadingPrompt">An instance of the <see cref="ILoadingPromptDialogWindowService"/> interface</param>
        /// <param name="errorDialog">An instance of the <see cref="IErrorDialogWindowService"/> interface</param>
        /// <param name="projectDisplayService">An instance of the <see cref="IProjectDisplayService"/> interface</param>
        /// <param name="uiSynchronizationContext">An instance of the <see cref="SynchronizationContext"/> class</param>
        /// <param name="logger">An instance of the <see cref="ILogger{DisplayWidgetAction}"/> class</param>
        /// <param name="multiDisplayLogger">An instance of the <see cref="ILogger{MultiDisplayWidgetAction}"/> class</param>
        public RibbonDropdownButtonViewModelFactory(IProjectContext projectContext, ISelectedProjectItemService selectedProjectItemService, ISelectedProjectItemsService selectedProjectItemsService, IWidgetDisplayService widgetDisplayService, IWidgetContextFactory widgetContextFactory, IProjectItemHandleService projectItemHandleService, IGraphConfigurationService graphConfigurationService, ILoadingPromptDialogWindowService loadingPrompt, IErrorDialogWindowService errorDialog, IProjectDisplayService projectDisplayService, SynchronizationContext uiSynchronizationContext, ILogger<DisplayWidgetAction> logger, ILogger<MultiDisplayWidgetAction> multiDisplayLogger)
        {
            // Stores the dependencies as given, with no null checks. The parameter
            // graphConfigurationService is stored in the field graphConfigService, which only the
            // two dropdown-building methods use.
            this.projectContext = projectContext;
            this.selectedProjectItemService = selectedProjectItemService;
            this.selectedProjectItemsService = selectedProjectItemsService;
            this.widgetDisplayService = widgetDisplayService;
            this.widgetContextFactory = widgetContextFactory;
            this.projectItemHandleService = projectItemHandleService;
            this.graphConfigService = graphConfigurationService;
            this.loadingPrompt = loadingPrompt;
            this.errorDialog = errorDialog;
            this.projectDisplayService = projectDisplayService;
            this.uiSynchronizationContext = uiSynchronizationContext;
            this.logger = logger;
            this.multiDisplayLogger = multiDisplayLogger;
        }
        #endregion

        #region Methods
        /// <inheritdoc cref="IRibbonDropdownButtonViewModelFactory.CreateHistogramDropdownItem(HistogramConfiguration)"/>
        public RibbonDropdownButtonItemViewModel CreateHistogramDropdownItem(HistogramConfiguration histogramConfiguration)
        {
            // The context is built from the configuration the caller passes in, so two items made
            // from the same configuration object still get separate contexts.
            HistogramWidgetContext widgetContext = widgetContextFactory.CreateHistogramWidgetContext(histogramConfiguration);
            // The single-item display action gets the new context together with the
            // single-selection service and the DisplayWidgetAction logger.
            DisplayWidgetAction displayWidgetAction = new(projectContext, selectedProjectItemService, projectItemHandleService, widgetDisplayService, widgetContext, widgetContextFactory, loadingPrompt, errorDialog, logger);
            // The multi-item action wraps the single-item one and receives the same context, which
            // keeps both working on one context object for this menu entry.
            MultiDisplayWidgetAction multiDisplayWidgetAction = new(selectedProjectItemsService, displayWidgetAction, widgetContext, widgetContextFactory, widgetDisplayService, projectDisplayService, uiSynchronizationContext, loadingPrompt, errorDialog, multiDisplayLogger);
            // The menu item is labelled with histogramConfiguration.HistogramType and has no icon
            // of its own. It receives both selection services and the multi-item action.
            return new RibbonDropdownButtonItemViewModel(selectedProjectItemService, multiDisplayWidgetAction, histogramConfiguration.HistogramType, selectedProjectItemsService);
        }

        /// <inheritdoc cref="IRibbonDropdownButtonViewModelFactory.CreateScatterPlotDropdownItem(ScatterPlotConfiguration)"/>
        public RibbonDropdownButtonItemViewModel CreateScatterPlotDropdownItem(ScatterPlotConfiguration scatterPlotConfiguration)
        {
            // Same chain as the histogram item, built instead from a scatter-plot configuration
            // through the scatter-plot context method.
            ScatterPlotWidgetContext widgetContext = widgetContextFactory.CreateScatterPlotWidgetContext(scatterPlotConfiguration);
            DisplayWidgetAction displayWidgetAction = new(projectContext, selectedProjectItemService, projectItemHandleService, widgetDisplayService, widgetContext, widgetContextFactory, loadingPrompt, errorDialog, logger);
            MultiDisplayWidgetAction multiDisplayWidgetAction = new(selectedProjectItemsService, displayWidgetAction, widgetContext, widgetContextFactory, widgetDisplayService, projectDisplayService, uiSynchronizationContext, loadingPrompt, errorDialog, multiDisplayLogger);
            // The label comes from ScatterPlotType, taken from the configuration that was passed
            // in.
            return new RibbonDropdownButtonItemViewModel(selectedProjectItemService, multiDisplayWidgetAction, scatterPlotConfiguration.ScatterPlotType, selectedProjectItemsService);
        }

        /// <inheritdoc cref="IRibbonDropdownButtonViewModelFactory.CreateHistogramDropdownButtonViewModel"/>
        public RibbonDropdownButtonViewModel CreateHistogramDropdownButtonViewModel()
        {
            // Builds one item for each value that Enum.GetValues returns, each from a default
            // configuration whose second argument is null. ToList runs the whole query at once, so
            // every context and action pair is created when this method is called, not when the
            // menu opens. For example, an enum with four values gives four items and four separate
            // contexts.
            List<RibbonDropdownButtonItemViewModel> items = Enum.GetValues<HistogramType>().Cast<HistogramType>().Select(ht => CreateHistogramDropdownItem(graphConfigService.CreateDefaultHistogramConfiguration(ht, null))).ToList();
            // The icon is given by name. The dropdown receives both selection services and the
            // finished item list.
            return new RibbonDropdownButtonViewModel(selectedProjectItemService, selectedProjectItemsService, items, icon: new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/HistogramIcon.png"))));
        }

        /// <inheritdoc cref="IRibbonDropdownButtonViewModelFactory.CreateScatterPlotDropdownButtonViewModel"/>
        public RibbonDropdownButtonViewModel CreateScatterPlotDropdownButtonViewModel()
        {
            // Works like the histogram list, except that the default scatter-plot configuration
            // takes only the chart type. Here too every item is created as soon as the method
            // runs.
            List<RibbonDropdownButtonItemViewModel> items = Enum.GetValues<ScatterPlotType>().Cast<ScatterPlotType>().Select(spt => CreateScatterPlotDropdownItem(graphConfigService.CreateDefaultScatterPlotConfiguration(spt))).ToList();
            // Each call decodes a new icon bitmap, so separate dropdowns never share an icon
            // object.
            return new RibbonDropdownButtonViewModel(selectedProjectItemService, selectedProjectItemsService, items, icon: new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/ScatterPlotIcon.png"))));
        }
        #endregion
    }
}
