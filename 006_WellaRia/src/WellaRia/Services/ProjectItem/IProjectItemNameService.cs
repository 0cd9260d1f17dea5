using WellaRia.Entities;

namespace WellaRia.Services.ProjectItem;

/// <summary>
/// Returns the name of a project item
/// </summary>
public interface IProjectItemNameService
{
	/// <summary>
	/// Returns the name of a project item
	/// </summary>
	/// <param name="projectItem"></param>
	string ResolveItemName(IProjectItem projectItem);
}
