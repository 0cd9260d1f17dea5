namespace WellaRia.Other.Widgets;

/// <summary>
/// Defines properties and methods for configuring a scatter plot to be displayed
/// to the user containing summarized data.
/// </summary>
public struct ScatterPlotConfiguration(
    string title,
    string xAxisLabel,
    string yAxisLabel,
    ScatterPlotType scatterPlotType,
    ParticleSizeUnit particleSizeUnit = ParticleSizeUnit.Diameter_nm,
    LegendPosition legend = LegendPosition.LowerRight)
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
    /// Gets or sets the size of the particle.
    /// </summary>
    public ParticleSizeUnit ParticleSizeUnit { get; set; } = particleSizeUnit;

    /// <summary>
    /// Gets or sets the type of the scatter plot.
    /// </summary>
    public ScatterPlotType ScatterPlotType { get; set; } = scatterPlotType;

    /// <summary>
    /// Gets or sets the legend position.
    /// </summary>
    public LegendPosition LegendPosition { get; set; } = legend;
    #endregion
}
