using IdsInfrastructure.EF;
using IdsInfrastructure.Services.Repositories.QueryServices;

namespace IdsInfrastructure.Services.Repositories;

//  It's too much hassle to inject all the services and repositories
//  So we'll just create them on the spot with this factory class
public class RecordingRepositoryFactory
{
    /// <summary>
    /// The query service and the repository share the same dbContext.
    /// </summary>
    public RecordingRepository CreateRecordingRepository(LocalIdsDbContext dbContext)
    {
        var recordingQueryService = new RecordingQueryService(dbContext, new QueryExpressionService());

        return new RecordingRepository(dbContext, recordingQueryService);
    }
}
