using WellaRia.Services.Recordings;
using IdsInfrastructure.EF;
using IdsInfrastructure.Services.Filters;
using IdsInfrastructure.Services.Repositories.QueryServices;
using IdsInfrastructure.Services.Widget;
using IdsInfrastructure.Services.Widget.Graphing;

namespace IdsInfrastructure.Services.Repositories;

/// <summary>
/// A factory class responsible for creating instances of BlockadeRepository and 
/// its required internal services for a given database context.
/// </summary>
public class BlockadeRepositoryFactory
{
    /// <summary>
    /// Only the filter service is held; the database context comes in per call, so one factory can
    /// serve many open files.
    /// </summary>
    private readonly IFilterService _filterService;

    /// <summary>
    /// Initializes a new instance of the <see cref="BlockadeRepositoryFactory"/> class.
    /// </summary>
    /// <param name="filterService">A service providing filter operations on recording data.</param>
    public BlockadeRepositoryFactory(IFilterService filterService)
    {
        _filterService = filterService;
    }

    /// <summary>
    /// Builds a blockade query service together with the query services it depends on.
    /// </summary>
    /// <param name="dbContext">The database context used by the query services.</param>
    /// <returns>A ready-to-use blockade query service.</returns>
    public IBlockadeQueryService CreateBlockadeQueryService(LocalIdsDbContext dbContext)
    {
        // Both query services share the caller's context, so their queries see the same tracked
        // entities and the same transaction.
        var particleBlockadeJoinQueryService = new ParticleBlockadeJoinQueryService(dbContext);
        var measurementQueryService = new CalibratedMeasurementQueryService(dbContext);

        return new BlockadeQueryService(dbContext, _filterService, particleBlockadeJoinQueryService, measurementQueryService);
    }

    /// <summary>
    /// Builds the complete object graph required to construct a fully operational 
    /// BlockadeRepository instance.
    /// </summary>
    /// <param name="dbContext">The database context used by the repository and its query services.</param>
    /// <returns>A ready-to-use instance of BlockadeRepository.</returns>
    public BlockadeRepository CreateBlockadeRepository(LocalIdsDbContext dbContext)
    {
        // The blockade query service brings its own calibrated measurement query service; the one
        // created next is a separate instance over the same context, passed to the repository.
        var blockadeQueryService = CreateBlockadeQueryService(dbContext);

        var calibMeasurementQueryService = new CalibratedMeasurementQueryService(dbContext);

        // Create query support services
        var queryExpressionService = new QueryExpressionService();

        // One query expression service is shared by the recording, summary stats and graph query
        // services and by the repository itself.
        var recordingQueryService = new RecordingQueryService(
            dbContext,
            queryExpressionService
        );

        var widgetQueryService = new WidgetQueryService(dbContext);
        // The aggregate and graph query services both sit on this single widget query service.
        var aggregateQueryService = new AggregateQueryService(widgetQueryService);

        var summaryStatsQueryService = new SummaryStatsQueryService(
            aggregateQueryService,
            queryExpressionService
        );

        var measurementQueryService = new MeasurementQueryService(dbContext);

        var graphQueryService = new GraphQueryService(
            widgetQueryService,
            queryExpressionService
        );

        var graphPointsFactory = new GraphPointsFactory();

        // Create the main repository
        var repository = new BlockadeRepository(
            dbContext,
            blockadeQueryService,
            summaryStatsQueryService,
            recordingQueryService,
            measurementQueryService,
            queryExpressionService,
            calibMeasurementQueryService,
            aggregateQueryService,
            graphQueryService,
            graphPointsFactory,
            new BlockadeSummaryFactory()
        );

        return repository;
    }
}
