/*
 * Drives one recording's trace through analysis in rounds. ConsumeBatches reads up to a given
 * number of sample batches, ExtractBlockades runs them through the trace processor, and the pair
 * repeats until a read returns no batches. Two flags enforce this order: consuming again before
 * extracting throws, and extracting twice throws. An empty read marks the recording as done, which
 * UpdateRecordingStats and PublishRecordingProcessed require. Blockade ids for each round start
 * one past the latest stored blockade's id, or at 0 when none is stored.
 */
using Domain.Services.DomainEvents;
using WellaRia.DomainEvents.Recordings;
using WellaRia.ValueObjects;
using ValmemexCommon.Lannerel.Vcax;
using WellaRia.Services.Repositories;
using WellaRia.Entities.Recordings;

namespace WellaRia.Services.TraceAnalysis;

public class TraceProcessingService : ITraceProcessingService
{
    IDomainEventPublisher _domainEventPublisher;
    ITraceProcessor _traceProcessor;
    ProjectItemHandle _recordingProjectItemHandle;
    List<float[]> _currentBatches;
    bool _blockadesExtractedFromCurrentBatches;
    bool _allBatchesProcessed;

    public TraceProcessingService(IDomainEventPublisher domainEventPublisher, ITraceProcessor traceProcessor, ProjectItemHandle recordingProjectItemHandle)
    {
        _domainEventPublisher = domainEventPublisher;
        _traceProcessor = traceProcessor;
        _recordingProjectItemHandle = recordingProjectItemHandle;
        _currentBatches = new List<float[]>();
        // Starts true so that the first ConsumeBatches call is allowed.
        _blockadesExtractedFromCurrentBatches = true;
    }

    public int ConsumeBatches(IVcaxSampleReader sampleContainer, int batchSize_Samples, int batchCount)
    {
        if (!_blockadesExtractedFromCurrentBatches)
        {
            throw new InvalidOperationException("Cannot consume new batches until existing batches have been processed");
        }

        _currentBatches.Clear();
        while (_currentBatches.Count < batchCount)
        {
            float[] sampleBatch = new float[batchSize_Samples];
            // The out argument replaces the array allocated above; a result of zero or less means
            // the reader is exhausted.
            var samplesInBatch = sampleContainer.ReadNextBatch(batchSize_Samples, out sampleBatch);

            if (samplesInBatch <= 0)
            {
                break;
            }

            _currentBatches.Add(sampleBatch);
        }

        // An empty read leaves the extracted flag true, so no extraction is due and the recording
        // counts as fully processed. For example, asking for 3 batches and getting 0 sets
        // _allBatchesProcessed. A short but non-empty read does not; only the next, empty call
        // does.
        if (_currentBatches.Count == 0)
        {
            _allBatchesProcessed = true;
        }
        else
        {
            _blockadesExtractedFromCurrentBatches = false;
        }

        return _currentBatches.Count;
    }

    public void PublishRecordingProcessed()
    {
        if (!_allBatchesProcessed)
        {
            throw new InvalidOperationException("Cannot publish that the recording is processed until all batches have been processed");
        }

        _domainEventPublisher.PublishEvent(new TraceSampleBatchesExtractedFromRecordingEvent(_recordingProjectItemHandle));
        _domainEventPublisher.PublishEvent(new BlockadesExtractedFromRecordingEvent(_recordingProjectItemHandle));
    }

    public IReadOnlyList<Blockade> ExtractBlockades(IUnitOfWork uow)
    {
        if (_blockadesExtractedFromCurrentBatches)
        {
            throw new InvalidOperationException("Blockades have already been extracted from the current batches");
        }

        // The flag is set before processing, so even if the processor throws, the next
        // ConsumeBatches call can go ahead.
        _blockadesExtractedFromCurrentBatches = true;

        return _traceProcessor.ProcessBatches(_nextBlockadeId(uow), _currentBatches);
    }

    /// <summary>
    /// Not guarded by the flags; this asks the processor for the blockades still pending at the end
    /// of the trace.
    /// </summary>
    public IReadOnlyList<Blockade> ExtractRemainingBlockades(IUnitOfWork uow)
        => _traceProcessor.Complete(_nextBlockadeId(uow));

    private ulong _nextBlockadeId(IUnitOfWork uow)
    {
        // Get the latest blockade ID from the database to ensure unique IDs across sessions
        var latestBlockade = uow.BlockadeRepository.GetLatestBlockade();
        return latestBlockade != null ? latestBlockade.Id + 1 : 0;
    }

    public void UpdateRecordingStats(Recording recording)
    {
        // ProjectItemId is an object, so this unboxes it and needs it to hold a long.
        if (recording.Id != (long)_recordingProjectItemHandle.ProjectItemId)
        {
            throw new ArgumentException("Recording ID does not match the project item handle");
        }

        if (!_allBatchesProcessed)
        {
            throw new InvalidOperationException("Cannot update recording stats until all batches have been processed");
        }

        recording.AverageSignal_nA = _traceProcessor.AverageSignal_nA;
        recording.RecordingDuration_Seconds = _traceProcessor.RecordingDuration_Seconds;
    }
}
