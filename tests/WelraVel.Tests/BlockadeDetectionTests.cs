using WelraVel.Blockade;
using WelraVel.Recording;
using WelraVel.TraceAnalysis;

namespace WelraVel.Tests;

// Blockade detection over a synthetic 1 s trace at 250 kHz: a 10 nA baseline with 0.05 nA white noise and
// Lorentzian dips (centre, depth, FWHM 10 samples). Dips sit after 0.3 s, once the baseline and noise estimates
// have settled from the filter's start-up.
public class BlockadeDetectionTests
{
    const uint SampleRate_Hz = 250_000;
    const int TraceLength = 250_000;
    /// <summary>
    /// A half width of 5 samples gives a FWHM of 10 samples, which is 40 µs at 250 kHz.
    /// </summary>
    const double HalfWidth = 5; // samples

    static float[] SyntheticTrace((int Centre, double Depth)[] dips, (int Start, int Length, double Depth)? step = null)
    {
        // A fixed seed makes the noise, and so each result, repeatable.
        var random = new Random(1);
        var samples = new float[TraceLength];
        for (int i = 0; i < TraceLength; i++)
        {
            // Box–Muller. 1 - NextDouble lies in (0, 1], so the log never sees zero.
            double gaussian = Math.Sqrt(-2 * Math.Log(1 - random.NextDouble())) * Math.Cos(2 * Math.PI * random.NextDouble());
            double value = 10 + 0.05 * gaussian;
            foreach (var (centre, depth) in dips)
                value -= depth * HalfWidth * HalfWidth / (Math.Pow(i - centre, 2) + HalfWidth * HalfWidth);
            if (step is { } s && i >= s.Start && i < s.Start + s.Length)
                value -= s.Depth;
            samples[i] = (float)value;
        }
        return samples;
    }

    static (ITraceAnalysisService Service, List<BlockadeCommon> Found) CreateService(string device = "NPS")
    {
        var recording = new RecordingCommon();
        var found = new List<BlockadeCommon>();
        recording.BlockadeFound += (_, blockade) => found.Add(blockade);
        return (new TraceAnalysisServiceFactory().CreateTraceAnalysisService(recording, SampleRate_Hz, device), found);
    }

    static void ProcessInBatches(ITraceAnalysisService service, float[] samples, int batchSize)
    {
        for (int start = 0; start < samples.Length; start += batchSize)
            service.ProcessBatch(samples[start..Math.Min(start + batchSize, samples.Length)]);
    }

    static void AssertMatches((int Centre, double Depth) dip, BlockadeCommon blockade)
    {
        // The start must lie between 125 samples (0.5 ms) before the centre and the half-depth
        // point. The end is checked the same way after the centre, and the magnitude within 10 %.
        Assert.InRange((double)blockade.BlockadeStartIndex, dip.Centre - 125, dip.Centre - HalfWidth);
        Assert.InRange((double)blockade.BlockadeEndIndex, dip.Centre + HalfWidth, dip.Centre + 125);
        Assert.InRange(blockade.BlockadeMagnitude_nA, dip.Depth * 0.9, dip.Depth * 1.1);
    }

    // 25000-sample batches put every dip on a batch boundary; 7919 does not.
    [Theory]
    [InlineData(25_000, "NPS")]
    [InlineData(7_919, "Exoid")]
    public void EachDipIsFoundOnceWithItsPlaceAndDepth(int batchSize, string device)
    {
        // Dips at 0.4, 0.6 and 0.8 s. These are multiples of 25_000, and 7919 divides none of
        // them.
        var dips = new[] { (100_000, 1.0), (150_000, 0.5), (200_000, 2.0) };
        var (service, found) = CreateService(device);

        ProcessInBatches(service, SyntheticTrace(dips), batchSize);
        service.Complete();

        // Blockades must be reported once each and in trace order.
        Assert.Equal(dips.Length, found.Count);
        for (int i = 0; i < dips.Length; i++)
            AssertMatches(dips[i], found[i]);
    }

    // Flat noise; and a 20 ms drop in current, longer than a blockade may last (the analysis rewinds and goes on).
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TraceWithoutDipsGivesNoBlockades(bool withLongDrop)
    {
        var (service, found) = CreateService();

        // A 5000-sample step is 20 ms at 250 kHz, 0.5 nA deep.
        ProcessInBatches(service, SyntheticTrace([], withLongDrop ? (100_000, 5_000, 0.5) : null), 25_000);
        service.Complete();

        Assert.Empty(found);
    }

    [Fact]
    public void DipAtTheEndOfTheTraceIsFoundWhenTheTraceIsCompleted()
    {
        // The centre sits 100 samples before the end, so the dip's tail runs past the last sample.
        var dip = (Centre: TraceLength - 100, Depth: 1.0);
        var (service, found) = CreateService();

        ProcessInBatches(service, SyntheticTrace([dip]), 25_000);
        Assert.Empty(found); // still waiting for the samples after it

        service.Complete();

        AssertMatches(dip, Assert.Single(found));
    }
}
