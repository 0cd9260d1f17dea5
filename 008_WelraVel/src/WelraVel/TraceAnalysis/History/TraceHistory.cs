using System;

namespace WelraVel.TraceAnalysis.History;

/// <summary>
/// Holds the current sample being analysed by trace analysis processes, along with a configurable-length set of past
/// processed samples.
/// Also holds a configurable-length set of future samples, that are already filtered but not yet analysed.
/// Samples are indexed uniquely by sample-index (the index of the sample's position when counted from the start of the
/// recording)
/// </summary>
public sealed class TraceHistory
{
    // Length of underlying ring buffers, always a power of 2, at least (pastSampleCapacity + futureSampleCapacity)
    private readonly int _pastStateCapacity;
    private readonly int _futureSampleCapacity;
    private readonly int _slotMask;

    /// <summary>
    /// Sample index of next sample to be read from future samples buffer and banked as current sample. Every element
    /// preceding this index, up to and including the current sample index (_nextIndex - 1), is in the past sample
    /// buffer.
    /// </summary>
    private ulong _nextIndex;

    /// <summary>
    /// Sample index of first unused slot in the future sample buffer
    /// </summary>
    private ulong _endOfFuture;

    /// <summary>
    /// Sample index of first/oldest sample still banked in past sample buffer
    /// </summary>
    private ulong _oldestIndex;

    // sample data

    public readonly float[] RawSignal;
    public readonly float[] Signal;
    public readonly float[] RawBaseline;
    public readonly float[] RawNoise;
    public readonly float[] Baseline;
    public readonly float[] Noise;

    public TraceHistory(int pastStateCapacity, int futureSampleCapacity)
    {
        _pastStateCapacity = pastStateCapacity;
        _futureSampleCapacity = futureSampleCapacity;

        // Get minimum ring-buffer size as pow2: 1 << ceil(log2(pastCap + futureCap))
        var minNeeded = pastStateCapacity + futureSampleCapacity;
        // Rounds up to a power of two. For example, 100 past plus 50 future gives 150, so 256
        // slots and mask 255. A total of 0 or less leaves a single slot.
        var pow2 = 1;
        while (pow2 < minNeeded)
            pow2 <<= 1;

        // create mask for faster %
        _slotMask = pow2 - 1;

        // create data arrays
        RawSignal = new float[pow2];
        Signal = new float[pow2];
        RawBaseline = new float[pow2];
        RawNoise = new float[pow2];
        Baseline = new float[pow2];
        Noise = new float[pow2];
    }

    public int PastStateCapacity => _pastStateCapacity;
    public bool HasNextSample => _nextIndex < _endOfFuture;
    public bool HasCurrentState => _nextIndex != 0;
    public ulong NextIndex => _nextIndex;

    /// <summary>
    /// Must only be called after Advance() has been called on a non-empty buffer.
    /// </summary>
    public ulong CurrentIndex => _nextIndex - 1;

    /// <summary>
    /// Reduce sample index (monotonically increasing) to ring-buffer-slot index
    /// </summary>
    public int Slot(ulong sampleIndex) => (int)((long)sampleIndex & _slotMask);

    /// <summary>
    /// Covers the current sample (_nextIndex - 1) but no future sample.
    /// </summary>
    public bool IsInHistory(ulong sampleIndex) => sampleIndex >= _oldestIndex && sampleIndex < _nextIndex;


    public void AppendFutureSamples(float[] rawSamples, float[] filteredSamples)
    {
        // assert same size
        if (rawSamples.Length != filteredSamples.Length)
        {
            throw new InvalidOperationException($"Lengths of incoming samples need to be equal to samples");
        }

        // assert sufficient space in the buffer 
        var freeSpace = _futureSampleCapacity - (long)(_endOfFuture - _nextIndex);
        if ((ulong)rawSamples.Length > (ulong)freeSpace)
        {
            throw new InvalidOperationException($"future samples buffer does not have sufficient space to add latestSamples");
        }

        // Populate the future sample buffer with samples appended at the end of the buffer.
        for (var i = 0; i < rawSamples.Length; i++)
        {
            var slot = Slot(_endOfFuture);

            RawSignal[slot] = rawSamples[i]; // Copy sample from provided rawSamples array to internal ring buffer slot
            Signal[slot] = filteredSamples[i]; // Copy sample from provided filteredSamples array to internal ring buffer slot

            // Moved only after both arrays are written, so HasNextSample does not report a slot
            // before its data is in place.
            _endOfFuture++; // Signal to the rest of the class that this slot can be treated as banked
        }
    }

    /// <summary>
    /// Moves future sample buffer forward by one sampling instance
    /// </summary>
    public void Advance()
    {
        _nextIndex++;

        // Remove the oldest sample index from the past sample buffer if
        // the number of past samples in the past sample buffer has reached its capacity. 
        if (_nextIndex - _oldestIndex > (ulong)_pastStateCapacity)
        {
            // pop the oldest index
            _oldestIndex = _nextIndex - (ulong)_pastStateCapacity;
        }
    }

    /// <summary>
    /// Return a previous sample to act as bank sample in a future processing step
    /// </summary>
    public void Rewind(ulong sampleIndex)
    {
        // Accepts _oldestIndex + 2 through CurrentIndex. The next Advance makes sampleIndex
        // current again, samples after it count as future samples once more, and _oldestIndex is
        // unchanged.
        if (sampleIndex <= _oldestIndex + 1 || sampleIndex > CurrentIndex)
        {
            throw new InvalidOperationException("pastState is either not in the past or too far back in the past");
        }

        // set index to be that of the provided sample
        _nextIndex = sampleIndex;
    }
}
