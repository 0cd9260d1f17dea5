namespace WellaRia.Other.Widgets;

public class GraphPoints(List<double> xAxis, List<double> yAxis)
{
    #region Fields
    /// <summary>
    /// Initial colour as a packed uint. Setting Colour raises ColourChanged, but this initial value
    /// does not.
    /// </summary>
    private uint _colour = 4293938078u;
    #endregion

    public event EventHandler ColourChanged;

    #region Properties
    /// <summary>
    /// Gets the x-axis.
    /// </summary>
    public List<double> XAxis { get; } = xAxis;

    /// <summary>
    /// Gets the y-axis.
    /// </summary>
    public List<double> YAxis { get; } = yAxis;

    /// <summary>
    /// Gets or sets the legend text for the line when plotted.
    /// </summary>
    public string LegendText { get; set; }

    /// <summary>
    /// Gets or sets the color.
    /// </summary>
    public uint Colour
    {
        get => _colour;
        set
        {
            _colour = value;
            // Raised on every set, even when the value is unchanged.
            ColourChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    #endregion

}
