using System.ComponentModel;
using WellaRia.ValueObjects;
using IdsInfrastructure.DataStructures.Widgets;
using IdsInfrastructure.DataStructures.Widgets.Graphing;
using System.Collections.Generic;

namespace GUI.ViewModels;

/// <summary>
/// Statistics about a project item for display in a widget
/// </summary>
public interface IProjectItemGraphConfigViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// The colour the project item will be displayed as in a plot
    /// <para>In hex format</para>
    /// </summary>
    string Colour { get; set; }

    /// <summary>
    /// Text to use in a graph legend
    /// </summary>
    string LegendText { get; }

    /// <summary>
    /// Config for the graph - getting/setting black colours is restricted for rolling/snapshot DensityPlots
    /// <para>Reinitialising graph config VM and project item graph configs if you set it</para>
    /// </summary>
    ProjectItemGraphConfig GraphConfig { get; set; }

    /// <summary>
    /// Available marker styles for a graph
    /// </summary>
    List<ScatterMarkerType> MarkerOptions { get; }

    /// <summary>
    /// Graphing style for this graph
    /// </summary>
    ScatterMarkerType SelectedMarkerType { get; set; }
}
