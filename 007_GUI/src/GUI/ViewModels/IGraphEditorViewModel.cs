using System.ComponentModel;
using GUI.ViewModels.Graphing;
using GUI.ViewModels.ProjectItems;
using System.Collections.Generic;

namespace GUI.ViewModels;

/// <summary>
/// Viewmodel for the graph editor
/// </summary>
public interface IGraphEditorViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// ViewModels for configuring the colour and marker type of ProjectItemGraphs
    /// </summary>
    List<ProjectItemGraphConfigViewModel> ProjectItemGraphConfigViewModels { get; set; }
    
    /// <summary>
    /// Button to save colour changes
    /// </summary>
    IButtonViewModel SaveColoursButtonViewModel { get; }

    /// <summary>
    /// ViewModel for configuring the scatter plot
    /// </summary>
    ScatterPlotConfigEditorViewModel ScatterPlotConfigEditorViewModel { get; }

    /// <summary>
    /// ViewModel for configuring the histograms
    /// </summary>
    HistogramConfigEditorViewModel HistogramConfigEditorViewModel { get; }
}
