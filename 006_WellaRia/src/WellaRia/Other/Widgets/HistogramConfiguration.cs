namespace WellaRia.Other.Widgets;

/// <summary>
/// Defines properties and methods for configuring a histogram to be displayed
/// to the user containing summarized data.
/// </summary>
public struct HistogramConfiguration(string title, string xAxisLabel, string yAxisLabel, double binSize, HistogramType histogramType,
    HistogramUnitType unitType = HistogramUnitType.Percentage, ParticleSizeUnit particleSizeUnit = ParticleSizeUnit.Diameter_nm,
    LegendPosition legendPosition = LegendPosition.LowerRight, bool automaticBinSize = false)
{
    #region Properties

    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    public string Title { get; set; } = title;

    /// <summary>
    /// Gets or sets the horizontal axis title.
    /// </summary>
    public string XAxisLabel { get; set; } = xAxisLabel;

    /// <summary>
    /// Gets or sets the vertical axis title.
    /// </summary>
    public string YAxisLabel { get; set; } = yAxisLabel;

    /// <summary>
    /// Gets or sets the width for each grouping of data.
    /// </summary>
    public double BinSize { get; set; } = binSize;

    /// <summary>
    /// Gets or sets a value indicating whether [automatic bin size].
    /// </summary>
    public bool AutomaticBinSize { get; set; } = automaticBinSize;

    /// <summary>
    /// Gets or sets the type of the unit.
    /// </summary>
    public HistogramUnitType UnitType { get; set; } = unitType;

    /// <summary>
    /// Gets or sets the type of the histogram.
    /// </summary>
    public HistogramType HistogramType { get; set; } = histogramType;

    /// <summary>
    /// Gets or sets the size of the particle.
    /// </summary>
    public ParticleSizeUnit ParticleSizeUnit { get; set; } = particleSizeUnit;

    /// <summary>
    /// Gets or sets the legend position.
    /// </summary>
    public LegendPosition LegendPosition { get; set; } = legendPosition;
    #endregion
}
