using WellaRia.Services.Projects;

namespace WellaRia.Services.ProjectItem;

/// <summary>
/// Creates a visitor responsible for building a summary of an entry in the project tree
/// </summary>
public interface IProjectItemSummaryFactory
{
	/// <summary>
	/// Binds the summary operation to a project context, which can create units of work.
	/// </summary>
	CreateSummaryOperation CreateSummaryOperation(IProjectContext projectContext);
}
