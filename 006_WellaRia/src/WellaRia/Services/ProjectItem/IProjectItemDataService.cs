/*
 * A project item visitor that can also be reset; ISummaryGroupDataService builds on it.
 */
using WellaRia.Services.Projects;

namespace WellaRia.Services.ProjectItem;

public interface IProjectItemDataService : IProjectItemOperationVisitor
{
	void Reset();
}
