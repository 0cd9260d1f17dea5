/*
 * Contract for turning batches of float samples into Blockade lists; ProcessBatches and Complete
 * both take latestBlockadeIndex.
 */
using WellaRia.Entities.Recordings;

namespace WellaRia.Services.TraceAnalysis;

public interface ITraceProcessor
{
    double AverageSignal_nA { get; }
    double RecordingDuration_Seconds { get; }
    IReadOnlyList<Blockade> ProcessBatches(ulong latestBlockadeIndex, List<float[]> batches);
    IReadOnlyList<Blockade> Complete(ulong latestBlockadeIndex);
}
