/*
 * Builds a MeasurementRepository and its two query services around a single given context. All
 * three therefore share one change tracker and see the same staged entities.
 */
using IdsInfrastructure.EF;
using IdsInfrastructure.Services.Repositories.QueryServices;

namespace IdsInfrastructure.Services.Repositories
{
    public class MeasurementRepositoryFactory
    {
        public MeasurementRepository CreateMeasurementRepository(LocalIdsDbContext context)
        {
            var recordingQueryService = new RecordingQueryService(context, new QueryExpressionService());
            var measurementQueryService = new MeasurementQueryService(context);

            return new MeasurementRepository(context, recordingQueryService, measurementQueryService);
        }
    }
}
