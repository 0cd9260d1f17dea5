using System.ComponentModel;
using System.Windows.Input;
using GUI.ViewModels;
using GUI.ViewModels.MainSection;
using WellaRia.Other.Widgets;

namespace GUI;

/// <summary>
/// Viewmodel for the widget displaying blockade summary data page by page
/// </summary>
public interface IBlockadeSummaryWidgetViewModel : IWidgetViewModel, INotifyPropertyChanged, IDisposable
{
    /// <summary>
    /// Blockades shown on the current page
    /// </summary>
    IReadOnlyList<BlockadeSummary> Blockades { get; }

    /// <summary>
    /// Command to toggle the sorting order
    /// </summary>
    ICommand ToggleSortingOrder { get; }

    /// <summary>
    /// Button to go to the next page
    /// </summary>
    IButtonViewModel NextPageButton { get; }

    /// <summary>
    /// Button to go to the previous page
    /// </summary>
    IButtonViewModel PreviousPageButton { get; }

    /// <summary>
    /// Button to export the data as CSV
    /// </summary>
    IButtonViewModel ExportCsvButton { get; }

    /// <summary>
    /// Current page number
    /// </summary>
    int PageNumber { get; }

    /// <summary>
    /// Whether particle data is available
    /// </summary>
    bool ContainsParticleData { get; }

    /// <summary>
    /// Total number of pages
    /// </summary>
    int TotalPages { get; }

    /// <summary>
    /// Text showing the current page
    /// </summary>
    string PageNumberDisplay { get; }

    /// <summary>
    /// Whether the current page is the first one
    /// </summary>
    bool IsFirstPage { get; }

    /// <summary>
    /// Whether the current page is the last one
    /// </summary>
    bool IsLastPage { get; }
}
