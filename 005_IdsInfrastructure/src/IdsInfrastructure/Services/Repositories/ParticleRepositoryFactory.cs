/*
 * Builds a ParticleRepository over the LocalIdsDbContext it is given by constructing the
 * repository's whole graph of query services by hand. The injected filter service is the only
 * dependency kept between calls. Each call makes fresh service instances bound to that context and
 * shares some of them within the graph. The join and calibrated measurement services feed both the
 * blockade and particle query services and the repository. The widget service feeds aggregates,
 * graphs and the repository. One query expression service is reused by the recording, summary and
 * graph services and the repository.
 */
using IdsInfrastructure.EF;
using IdsInfrastructure.Services.Filters;
using IdsInfrastructure.Services.Repositories.QueryServices;
using IdsInfrastructure.Services.Widget;

namespace IdsInfrastructure.Services.Repositories;

//  It's too much hassle to inject all the services and repositories into the ParticleRepository constructor,
//  so we'll just create them on demand with this factory
public class ParticleRepositoryFactory : IParticleRepositoryFactory
{
    /// <summary>
    /// Kept for the factory's lifetime and handed to every blockade and particle query service it
    /// builds.
    /// </summary>
    private readonly IFilterService _filterService;

    public ParticleRepositoryFactory(IFilterService filterService)
    {
        _filterService = filterService;
    }

    /// <summary>
    /// The factory does not save or dispose the context, so both stay with the caller; a context
    /// should not outlive its repository's use.
    /// </summary>
    public ParticleRepository CreateParticleRepository(LocalIdsDbContext dbContext)
    {
        // One instance, passed to three consumers, so all of them query through the same join
        // logic over the same context.
        var particleBlockadeJoinQueryService = new ParticleBlockadeJoinQueryService(dbContext);
        var queryExpressionService = new QueryExpressionService();
        var calibratedMeasurementService = new CalibratedMeasurementQueryService(dbContext);

        var blockadeQueryService =
            new BlockadeQueryService(dbContext, _filterService, particleBlockadeJoinQueryService, calibratedMeasurementService);
        var particleQueryService =
            new ParticleQueryService(dbContext, _filterService, particleBlockadeJoinQueryService, calibratedMeasurementService);
        var recordingQueryService = new RecordingQueryService(dbContext, queryExpressionService);
        var measurementQueryService = new MeasurementQueryService(dbContext);
        var widgetDataService = new WidgetQueryService(dbContext);
        // The aggregate service wraps the same widget service that the repository and graph
        // service receive.
        var summaryStatsQueryService = new SummaryStatsQueryService(new AggregateQueryService(widgetDataService), queryExpressionService);
        var graphQueryService = new GraphQueryService(widgetDataService, queryExpressionService);

        var particleRepository = new ParticleRepository(
            dbContext,
            widgetDataService,
            summaryStatsQueryService,
            blockadeQueryService,
            particleQueryService,
            measurementQueryService,
            recordingQueryService,
            calibratedMeasurementService,
            graphQueryService,
            queryExpressionService,
            new BlockadeSummaryFactory(),
            particleBlockadeJoinQueryService);

        return particleRepository;
    }
}
