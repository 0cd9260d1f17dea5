using WellaRia.ValueObjects;

namespace GUI.ViewModels;

/// <summary>
/// Interface for creating <see cref="ProjectItemGraphConfigViewModel"/> from a <see cref="ProjectItemHandle"/>
/// </summary>
public interface IProjectItemGraphCustomisationViewModelFactory
{
    /// <summary>
    /// Creates a config viewmodel from a handle
    /// </summary>
    ProjectItemGraphConfigViewModel Create(ProjectItemHandle projectItemHandle);
}
