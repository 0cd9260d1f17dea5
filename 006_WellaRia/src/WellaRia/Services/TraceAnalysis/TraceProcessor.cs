/*
 * Feeds sample batches, or the end-of-trace signal, to the trace analysis service and collects the
 * blockades it reports as Blockade entities. Blockades arrive through the RecordingCommon's
 * BlockadeFound event, so each run subscribes a handler only for its own duration and numbers the
 * blockades one after another from the id it is given. Average signal and duration are read
 * straight from the shared RecordingCommon.
 */
using WellaRia.Entities.Recordings;
using WellaRia.ValueObjects;
using WelraVel.Blockade;
using WelraVel.Recording;
using WelraVel.TraceAnalysis;

namespace WellaRia.Services.TraceAnalysis;

public class TraceProcessor : ITraceProcessor
{
    IBlockadeFactory _blockadeFactory;
    ITraceAnalysisService _traceAnalysisService;
    RecordingCommon _recording;
    long _recordingId;

    public TraceProcessor(IBlockadeFactory blockadeFactory, ITraceAnalysisService traceAnalysisService, RecordingCommon recording, long recordingId)
    {
        _blockadeFactory = blockadeFactory;
        _traceAnalysisService = traceAnalysisService;
        _recording = recording;
        _recordingId = recordingId;
    }

    public double AverageSignal_nA => _recording.AverageSignal_nA;

    public double RecordingDuration_Seconds => _recording.RecordingDuration_Seconds;

    IReadOnlyList<Blockade> collectBlockadesFoundDuring(ulong nextAvailableBlockadeId, Action traceAnalysis)
    {
        _recording.ClearBlockades();

        var blockades = new List<Blockade>();
        // The lambda captures nextAvailableBlockadeId and post-increments it, so with a start of
        // 100, three found blockades get ids 100, 101 and 102.
        EventHandler<BlockadeCommon> onBlockadeFound = (sender, blockade) => blockades.Add(_blockadeFactory.Create(nextAvailableBlockadeId++, _recordingId, blockade));
        _recording.BlockadeFound += onBlockadeFound;

        try
        {
            traceAnalysis();
        }
        finally
        {
            // Unsubscribing in finally keeps this run's handler from adding to its list during
            // later runs, even when the analysis throws.
            _recording.BlockadeFound -= onBlockadeFound;
        }

        return blockades;
    }

    public IReadOnlyList<Blockade> ProcessBatches(ulong nextAvailableBlockadeId, List<float[]> batches)
        => collectBlockadesFoundDuring(
            nextAvailableBlockadeId,
            traceAnalysis: () =>
            {
                foreach(var batch in batches)
                {
                    _traceAnalysisService.ProcessBatch(batch);
                }
            }
        );

    /// <summary>
    /// The trace has ended: hands on the blockades still pending (waiting for their padding after the last batch).
    /// </summary>
    public IReadOnlyList<Blockade> Complete(ulong nextAvailableBlockadeId)
        => collectBlockadesFoundDuring(
            nextAvailableBlockadeId,
            traceAnalysis: () => _traceAnalysisService.Complete()
        );
}
