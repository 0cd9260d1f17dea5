/*
 * Creates each kind of widget context, pairing it with a data service from the data-service
 * factory and a logger for its own type. The handle, name and configuration services are shared by
 * every context it creates. Cloning switches on the runtime type of an existing context and builds
 * a new, empty context of the same kind. Histogram and scatter-plot clones keep their
 * configuration, blockade-summary clones get the fixed default, and summary-stats and detail
 * contexts take no configuration.
 */
using WellaRia.Entities.SelectionCriteria;
using WellaRia.Other.Widgets;
using WellaRia.Services.ProjectItem;
using IdsInfrastructure.Services.Widget.Graphing;
using Microsoft.Extensions.Logging;

namespace IdsInfrastructure.Services.Widget
{
    public class WidgetContextFactory : IWidgetContextFactory
    {
        private readonly IWidgetDataServiceFactory _graphDataServiceFactory;
        private readonly IProjectItemHandleService _projectItemHandleService;
        private readonly IProjectItemNameService _projectItemNameService;
        private readonly IGraphConfigurationService _graphConfigurationService;
        private readonly ILoggerFactory _loggerFactory;

        public WidgetContextFactory(IWidgetDataServiceFactory graphDataServiceFactory,
            IProjectItemHandleService projectItemHandleService,
            IProjectItemNameService projectItemNameService,
            IGraphConfigurationService graphConfigurationService,
            ILogger<WidgetContextFactory> logger,
            ILoggerFactory loggerFactory)
        {
            _graphDataServiceFactory = graphDataServiceFactory;
            _projectItemHandleService = projectItemHandleService;
            _projectItemNameService = projectItemNameService;
            _graphConfigurationService = graphConfigurationService;
            _loggerFactory = loggerFactory;
        }

        /// <summary>
        /// The same histogram configuration goes both to the data-service factory and to the
        /// context.
        /// </summary>
        public HistogramWidgetContext CreateHistogramWidgetContext(HistogramConfiguration histogramConfiguration)
        {
            var graphDataService = _graphDataServiceFactory.CreateHistogramService(histogramConfiguration);
            return new HistogramWidgetContext(_graphConfigurationService,
                _projectItemHandleService,
                graphDataService,
                histogramConfiguration,
                _loggerFactory.CreateLogger<HistogramWidgetContext>());
        }

        public ScatterPlotWidgetContext CreateScatterPlotWidgetContext(ScatterPlotConfiguration scatterPlotConfiguration)
        {
            var plottingDataService = _graphDataServiceFactory.CreateScatterPlotService(scatterPlotConfiguration);
            return new ScatterPlotWidgetContext(_projectItemHandleService, plottingDataService, _graphConfigurationService, scatterPlotConfiguration, _loggerFactory.CreateLogger<ScatterPlotWidgetContext>());
        }

        public BlockadeSummaryWidgetContext CreateBlockadeSummaryWidgetContext()
        {
            // Every blockade-summary context starts from this one configuration, so a clone gets
            // these values rather than the original context's settings.
            var blockadeSummaryConfiguration = new BlockadeSummaryConfiguration(0, 100, PredicateProperty.ParticleStartTime_s, true);
            var blockadeSummaryDataService = _graphDataServiceFactory.CreateBlockadeSummaryService(blockadeSummaryConfiguration);
            var contextLogger = _loggerFactory.CreateLogger<BlockadeSummaryWidgetContext>();
            return new BlockadeSummaryWidgetContext(contextLogger, blockadeSummaryDataService, _projectItemHandleService, blockadeSummaryConfiguration, _projectItemNameService);
        }

        public DetailWidgetContext CreateDetailWidgetContext()
        {
            // Detail and summary-stats contexts are both built on a summary-stats data service and
            // differ only in the context type that wraps it.
            var summaryStatsService = _graphDataServiceFactory.CreateSummaryStatsService();
            var contextLogger = _loggerFactory.CreateLogger<DetailWidgetContext>();
            return new DetailWidgetContext(_projectItemHandleService, _projectItemNameService, summaryStatsService, contextLogger);
        }

        public SummaryStatsWidgetContext CreateSummaryStatsWidgetContext()
        {
            var summaryStatsService = _graphDataServiceFactory.CreateSummaryStatsService();
            var contextLogger = _loggerFactory.CreateLogger<SummaryStatsWidgetContext>();
            return new SummaryStatsWidgetContext(_projectItemHandleService, _projectItemNameService, summaryStatsService, contextLogger);
        }

        public IWidgetContext CloneWidgetContext(IWidgetContext widgetContext)
        {
            // The clone starts with no project items, because none are copied from the original,
            // so callers must add them again. Any context type not matched below throws
            // NotSupportedException naming that type.
            IWidgetContext clonedContext = widgetContext switch
            {
                HistogramWidgetContext hwc => CreateHistogramWidgetContext(hwc.HistogramConfiguration),
                ScatterPlotWidgetContext spwc => CreateScatterPlotWidgetContext(spwc.ScatterPlotConfiguration),
                BlockadeSummaryWidgetContext bscc => CreateBlockadeSummaryWidgetContext(),
                SummaryStatsWidgetContext sswc => CreateSummaryStatsWidgetContext(),
                DetailWidgetContext dwc => CreateDetailWidgetContext(),
                _ => throw new NotSupportedException($"Cloning of widget context type {widgetContext.GetType().Name} is not supported.")
            };
            return clonedContext;
        }
    }
}
