using GUI.ViewModels.ProjectItems;
using GUI.ViewModels.ProjectSection;
using WellaRia.Entities;

namespace GUI.Services.ActionButtonFactories;

/// <summary>
/// Factory for creating <see cref="DisplayItemInWidgetButton"/>
/// </summary>
public interface IDisplayItemInWidgetButtonFactory
{
    /// <summary>
    /// Creates a <see cref="IDisplayItemInWidgetButtonViewModel"/> from the given <paramref name="projectItem"/>
    /// </summary>
    /// <param name="projectItem">Item to display</param>
    /// <returns>The ViewModel</returns>
    IDisplayItemInWidgetButtonViewModel CreateDisplayInWidgetButtonViewModel(IProjectItem projectItem);
}
