/*
 * Reads trace samples in batches from a Vcax sample reader, extracts Blockade entities through a
 * unit of work, with a separate call for any remaining ones, then updates and publishes the
 * recording's results.
 */
using WellaRia.Entities.Recordings;
using WellaRia.Services.Repositories;
using ValmemexCommon.Lannerel.Vcax;

namespace WellaRia.Services.TraceAnalysis;

public interface ITraceProcessingService
{
	int ConsumeBatches(IVcaxSampleReader sampleContainer, int batchSize_Samples, int batchCount);
	IReadOnlyList<Blockade> ExtractBlockades(IUnitOfWork uow);
	IReadOnlyList<Blockade> ExtractRemainingBlockades(IUnitOfWork uow);
	void UpdateRecordingStats(Recording recording);
	void PublishRecordingProcessed();
}
