/*
 * One detected blockade within a recording: baseline and noise signals, magnitude, the start and
 * end sample indices, and a list of duration items. Properties are set only through the
 * constructors.
 */
namespace WellaRia.Entities.Recordings;

public class Blockade
{
    public ulong Id { get; protected set; }

    public long RecordingId { get; private set; }

    public double BaselineSignal { get; private set; }
    public double AverageNoiseSignal { get; private set; }
    public double BlockadeMagnitude { get; private set; }
    public ulong BlockadeStartIndex { get; private set; }
    public ulong BlockadeEndIndex { get; private set; }

    public IList<FullWidthNthMaximumItem> Durations { get; private set; }

    protected Blockade() { }

    /// <summary>
    /// Used when the Id is already known; it sets every property, including Id.
    /// </summary>
    public Blockade(ulong id, long recordingId, double baselineSignal, double averageNoiseSignal, double blockadeMagnitude, ulong blockadeStartIndex, ulong blockadeEndIndex, IList<FullWidthNthMaximumItem> durations)
    {
        Id = id;
        RecordingId = recordingId;
        BaselineSignal = baselineSignal;
        AverageNoiseSignal = averageNoiseSignal;
        BlockadeMagnitude = blockadeMagnitude;
        BlockadeStartIndex = blockadeStartIndex;
        BlockadeEndIndex = blockadeEndIndex;
        // Keeps the caller's list reference rather than copying it.
        Durations = durations;
    }

    /// <summary>
    /// Copies the recording's Id into RecordingId and leaves Id at its default of 0.
    /// </summary>
    public Blockade(Recording recording, double baselineSignal, double averageNoiseSignal, double blockadeMagnitude, ulong blockadeStartIndex, ulong blockadeEndIndex, IList<FullWidthNthMaximumItem> durations)
    {
        RecordingId = recording.Id;
        BaselineSignal = baselineSignal;
        AverageNoiseSignal = averageNoiseSignal;
        BlockadeMagnitude = blockadeMagnitude;
        BlockadeStartIndex = blockadeStartIndex;
        BlockadeEndIndex = blockadeEndIndex;
        Durations = durations;
    }
}
