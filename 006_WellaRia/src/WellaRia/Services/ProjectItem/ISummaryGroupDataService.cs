using WellaRia.Services.Projects;
using WellaRia.ValueObjects;

namespace WellaRia.Services.ProjectItem;

/// <summary>
/// When visited, builds a list of summary groups from the project tree in a unit of work
/// </summary>
public interface ISummaryGroupDataService : IProjectItemDataService, IProjectItemOperationVisitor
{
	/// <summary>
	/// Returns the groups built by earlier visits, so call it after visiting the tree.
	/// </summary>
	IReadOnlyList<SummaryGroup> GetSummaryGroups();
}
