using GUI.ViewModels.ProjectItemActionButtons;

namespace GUI.Services.ActionButtonFactories;

/// <summary>
/// Factory for creating <see cref="RibbonDropdownButtonViewModel"/> objects
/// </summary>
public interface IRibbonDropdownButtonViewModelFactory
{
    /// <summary>
    /// Creates the <see cref="RibbonDropdownButtonViewModel"/> for the Histogram Dropdown button
    /// </summary>
    /// <returns>The button viewmodel</returns>
    RibbonDropdownButtonViewModel CreateHistogramDropdownButtonViewModel();

    /// <summary>
    /// Creates the <see cref="RibbonDropdownButtonViewModel"/> for the Scatter Plot Dropdown button
    /// </summary>
    /// <returns>The button viewmodel</returns>
    RibbonDropdownButtonViewModel CreateScatterPlotDropdownButtonViewModel();
}
