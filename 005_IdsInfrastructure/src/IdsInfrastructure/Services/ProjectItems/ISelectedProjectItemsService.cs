using WellaRia.Entities.Measurements;
using WellaRia.ValueObjects;

namespace IdsInfrastructure.Services.ProjectItems;

/// <summary>
/// The project items multi-selected in the project section.
/// </summary>
public interface ISelectedProjectItemsService : ISelectionConfiguration
{
    IReadOnlyList<ProjectItemHandle> SelectedProjectItems { get; }
}
