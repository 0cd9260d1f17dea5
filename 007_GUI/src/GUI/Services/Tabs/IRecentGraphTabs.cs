using IdsInfrastructure.Services.Tabs;

namespace GUI.Services.Tabs;

/// <summary>
/// Service for finding out what graph viewmodels recently became active.
/// </summary>
public interface IRecentGraphTabs
{
    /// <summary>
    /// Gets tab handle for most recently active plot
    /// <para>
    /// If open, <see cref="GuiTabServices.MainPlotHandle"/>
    /// </para>
    /// </summary>
    TabHandle? MostRecentOpenRecordingPlot { get; }
}
