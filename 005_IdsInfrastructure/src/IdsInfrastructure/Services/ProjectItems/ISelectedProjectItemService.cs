using WellaRia.Entities;
using WellaRia.ValueObjects;

namespace IdsInfrastructure.Services.ProjectItems;

/// <summary>
/// The project item selected in the project section.
/// </summary>
public interface ISelectedProjectItemService
{
    ProjectItemHandle? SelectedProjectItem { get; set; }
    event EventHandler<IProjectItem?>? SelectedProjectItemChanged;
}
