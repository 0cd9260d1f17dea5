using WellaRia.Other.Widgets;
using WellaRia.Services.Widgets;

namespace Domain.Tests;

/// <summary>The automatic bin size of a histogram.</summary>
public class AutomaticBinSizeTests
{
    [Fact]
    public void Estimate_PutsThirtyEventsInTheFullestOfTwentyCoarseBins()
    {
        // A spread from 0 to 100 is cut into 20 coarse bins of 5; with 60 events in the fullest, 30 fit a bin of 2.5.
        Assert.Equal(5, AutomaticBinSize.CoarseBinWidth(0, 100));
        Assert.Equal(2.5, AutomaticBinSize.FromFullestBin(5, 60));
        // A spread of zero width gives no coarse bin width.
        Assert.Null(AutomaticBinSize.CoarseBinWidth(7, 7));
        // An empty fullest bin gives no estimate.
        Assert.Null(AutomaticBinSize.FromFullestBin(5, 0));
        // Only null estimates give no shared bin size.
        Assert.Null(AutomaticBinSize.Shared([null]));
    }

    /// <summary>
    /// The mean of 0.5 would give 200 bins over 0..100, so it is raised to 100 / 75 ≈ 1.33. The
    /// mean of 30 would give about 3 bins, so it is lowered to 10.
    /// </summary>
    [Theory]
    [InlineData(2.0, 4.0, 3.0)]     // the mean of the estimates
    [InlineData(0.5, 0.5, 100 / 75.0)] // no more than 75 bins across the range 0..100
    [InlineData(20.0, 40.0, 10.0)]  // no fewer than 10 bins across the range 0..100
    public void Shared_TakesTheMeanBinSizeKeptToAReadableNumberOfBins(double firstBinSize, double secondBinSize, double expectedBinSize)
    {
        // The null estimate is skipped, and the ranges 0..60 and 40..100 join to 0..100.
        var shared = AutomaticBinSize.Shared([new AutomaticBinSizeEstimate(firstBinSize, 0, 60), new AutomaticBinSizeEstimate(secondBinSize, 40, 100), null]);

        Assert.Equal(expectedBinSize, shared!.Value.BinSize, 9);
        Assert.Equal((0, 100), (shared.Value.RangeLow, shared.Value.RangeHigh));
    }

    [Theory]
    [InlineData(2.3, 0, 2.5)]        // a readable step: 1, 2, 2.5, 5 or 10 times a power of ten
    [InlineData(0.0101, 0.004, 0.012)] // whole samples of a duration histogram
    [InlineData(5000, 0, 100)]       // within the bin size control's range
    public void Fit_SnapsTheEstimateToAStepTheControlOffers(double binSize, double binSizeStep, double expected)
    {
        // 0.0101 becomes three steps of 0.004, which is 0.012. 5000 is brought down to 100, the
        // top of the range.
        Assert.Equal(expected, AutomaticBinSize.Fit(new AutomaticBinSizeEstimate(binSize, 0, 1000, binSizeStep), new BinSizeRange(0.01, 0.001, 100)), 9);
    }
}
