using WellaRia.Other.Widgets;

namespace WellaRia.Services.Widgets;

/// <summary>
/// Turns data about a measurement and its chart into a recommended bin size.
/// These are low-level calculations, not business rules.
/// </summary>
public static class AutomaticBinSize
{
    /// <summary>
    /// The bins in the current view of the measurement. The fullest of these bins is the one that defines "enough events" in a bin.
    /// </summary>
    private static readonly double _coarseBinCount = 20;

    /// <summary>
    /// So many events in one bin is considered as "enough events" for the complete trend to be readable along the time axis.
    /// </summary>
    private static readonly double _eventsInFullestBin = 30;

    /// <summary>
    /// Readable, evenly spaced nice numbers within each power of ten, so the bin size ends up on a convenient step rather than an arbitrary one.
    /// </summary>
    private static readonly double[] _readableSteps = new[] { 1, 2, 2.5, 5, 10 };

    /// <summary>
    /// Number of bins should not exceed this, so that the chart does not become unreadable.
    /// </summary>
    private static readonly double _mostBinsAcrossThePlot = 75;

    /// <summary>
    /// Number of bins should not be less than this, so that the chart does not become unreadable.
    /// </summary>
    private static readonly double _fewestBinsAcrossThePlot = 10;

    /// <summary>
    /// Width of each coarse bin, derived from the current range and the number of coarse bins.
    /// </summary>
    public static double? CoarseBinWidth(double trimmedLow, double trimmedHigh) =>
        trimmedHigh - trimmedLow is var overall && !(overall <= 0)
            ? overall / _coarseBinCount
            : (double?)null;

    /// <summary>
    /// The bin size needed to hold the chosen number of events in the fullest coarse bin.
    /// </summary>
    public static double? FromFullestBin(double coarseBinWidth, double eventsInFullestCoarseBin) =>
        !(eventsInFullestCoarseBin <= 0)
            ? coarseBinWidth * _eventsInFullestBin / eventsInFullestCoarseBin
            : (double?)null;

    /// <summary>
    /// Combines the estimates into one: their mean bin size, kept to a readable number of bins
    /// over the range they cover together and not below their coarsest step.
    /// </summary>
    public static AutomaticBinSizeEstimate? Shared(IEnumerable<AutomaticBinSizeEstimate?> estimates)
    {
        // OfType drops null estimates.
        var valid = estimates.OfType<AutomaticBinSizeEstimate>().ToList();
        if (valid.Count == 0)
        {
            return null;
        }

        // Average the bin size estimates.
        var meanBinSize = valid.Average(estimate => estimate.BinSize);

        // The range covered by all estimates together.
        var minimumViableNumberOfBins = valid.Min(estimate => estimate.RangeLow);
        // Together with the minimum above, this spans the union of the estimate ranges; e.g. 0–50
        // and 20–80 give 0–80.
        var maximumViableNumberOfBins = valid.Max(estimate => estimate.RangeHigh);
        var totalRange = maximumViableNumberOfBins - minimumViableNumberOfBins;

        // The coarsest step among the estimates is the lower limit for the final bin size.
        var finestStep = valid.Max(estimate => estimate.BinSizeStep);

        // Clamps the mean between 1/75 and 1/10 of the combined range, then raises it to at least
        // the largest step. E.g. range 80 and mean 0.5 clamp to about 1.07; a step of 2 then makes
        // it 2. The step floor is applied last, so it can exceed range/10.
        return new AutomaticBinSizeEstimate(
            BinSize: Math.Max(Math.Clamp(meanBinSize, totalRange / _mostBinsAcrossThePlot, totalRange / _fewestBinsAcrossThePlot), finestStep),
            RangeLow: minimumViableNumberOfBins,
            RangeHigh: maximumViableNumberOfBins,
            BinSizeStep: finestStep);
    }

    /// <summary>
    /// Snaps a raw bin width to the nearest readable size: 1, 2, 2.5, 5 or 10
    /// times its power of ten.
    /// </summary>
    public static double RoundToReadableStep(double binSize)
    {
        // Power of ten at or below the size; e.g. 0.037 gives 0.01. Only a positive size gives a
        // finite result.
        var powerOfTen = Math.Pow(10, Math.Floor(Math.Log10(binSize)));
        // Picks the step nearest the scaled size; e.g. 3.7 is 1.2 from 2.5 and 1.3 from 5, so
        // 0.037 becomes 0.025. On a tie, the earlier step wins.
        var readableBinSize = _readableSteps.MinBy(readableStep => Math.Abs(readableStep - binSize / powerOfTen)) * powerOfTen;
        // Rounding to 12 decimals removes the tiny floating-point error left by the
        // multiplication.
        return Math.Round(readableBinSize, 12);
    }

    /// <summary>
    /// Nearest multiple of the step, but never below one step; e.g. step 2 gives 0.4 → 2 and 7 → 8.
    /// Midpoints round to even, so 5 → 4.
    /// </summary>
    private static double _wholeSteps(double binSize, double step) => Math.Max(1, Math.Round(binSize / step)) * step;

    /// <summary>
    /// Brings an estimate to a whole number of its own step, clamped to the bin
    /// size control's range.
    /// </summary>
    public static double Fit(AutomaticBinSizeEstimate estimate, BinSizeRange range) =>
        Math.Clamp(
            estimate.BinSizeStep > 0
                ? _wholeSteps(estimate.BinSize, estimate.BinSizeStep)
                : RoundToReadableStep(estimate.BinSize),
            range.Minimum,
            range.Maximum);
}
