/*
 * Builds widget data services on demand. Each one receives the shared project context, the logger
 * factory and the other injected dependencies, together with the per-widget configuration passed
 * in. Each call constructs a new service instance, so the histogram and scatter plot services each
 * get their own stored data and lock.
 */
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Widget;
using Microsoft.Extensions.Logging;
using WellaRia.Services.Widgets;

namespace IdsInfrastructure.Services.Widget.Graphing;

    /// <summary>
    /// Dependencies are stored once and handed to every service this factory creates.
    /// </summary>
    public class WidgetDataServiceFactory : IWidgetDataServiceFactory
    {
	private IBlockadeSummaryCsvWriterFactory _blockadeSummaryCsvWriterFactory;
	private IBlockadeSummaryDataHelper _blockadeSummaryDataHelper;
	private IProjectItemSummaryFactory _projectItemSummaryFactory;
	private IProjectContext _projectContext;
	private ILoggerFactory _loggerFactory;
	private IProjectItemHandleService _projectItemHandleService;
	private IProjectItemGraphConfigServiceFactory _graphConfigServiceFactory;

	public WidgetDataServiceFactory(IBlockadeSummaryCsvWriterFactory blockadeSummaryCsvWriterFactory,
	    IBlockadeSummaryDataHelper blockadeSummaryDataHelper,
	    IProjectItemSummaryFactory projectItemSummaryFactory,
	    IProjectContext projectContext,
	    ILoggerFactory loggerFactory,
	    IProjectItemHandleService projectItemHandleService,
	    IProjectItemGraphConfigServiceFactory graphConfigServiceFactory)
	{
	    this._blockadeSummaryCsvWriterFactory = blockadeSummaryCsvWriterFactory;
	    this._blockadeSummaryDataHelper = blockadeSummaryDataHelper;
	    this._projectItemSummaryFactory = projectItemSummaryFactory;
	    this._projectContext = projectContext;
	    this._loggerFactory = loggerFactory;
	    this._projectItemHandleService = projectItemHandleService;
	    this._graphConfigServiceFactory = graphConfigServiceFactory;
	}

	/// <summary>
	/// A new histogram service with its own logger. Its configuration can later be changed through
	/// UpdateConfiguration without recreating it.
	/// </summary>
	public ProjectItemHistogramDataService CreateHistogramService(
	    WellaRia.Other.Widgets.HistogramConfiguration histogramConfiguration)
	{
	    return new ProjectItemHistogramDataService(_loggerFactory.CreateLogger<ProjectItemHistogramDataService>(),
		_projectContext,
		histogramConfiguration, 
		_graphConfigServiceFactory);
	}

	/// <summary>
	/// Same wiring as the histogram service, with a scatter plot configuration instead.
	/// </summary>
	public ProjectItemScatterPlotDataService CreateScatterPlotService(
	    WellaRia.Other.Widgets.ScatterPlotConfiguration scatterPlotConfiguration)
	{
	    return new ProjectItemScatterPlotDataService(_loggerFactory.CreateLogger<ProjectItemScatterPlotDataService>(),
		_projectContext,
		scatterPlotConfiguration,
		_graphConfigServiceFactory);
	}

	/// <summary>
	/// The only service here that receives the CSV writer factory, the summary data helper and the
	/// item handle service.
	/// </summary>
	public BlockadeSummaryDataService CreateBlockadeSummaryService(
	    WellaRia.Other.Widgets.BlockadeSummaryConfiguration blockadeSummaryConfiguration)
	{
	    return new BlockadeSummaryDataService(_blockadeSummaryCsvWriterFactory,
		_blockadeSummaryDataHelper,
		_loggerFactory.CreateLogger<BlockadeSummaryDataService>(),
		_projectContext,
		_projectItemHandleService,
		blockadeSummaryConfiguration);
	}

	/// <summary>
	/// Takes no configuration; the service gets only a logger, the item summary factory and the
	/// project context.
	/// </summary>
	public ProjectItemSummaryStatsDataService CreateSummaryStatsService()
	{
	    return new ProjectItemSummaryStatsDataService(
		_loggerFactory.CreateLogger<ProjectItemSummaryStatsDataService>(),
		_projectItemSummaryFactory,
		_projectContext);
	}
    }
