/*
 * Creates a new CreateSummaryOperation bound to the given project context on every call; the
 * factory itself holds no state.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Measurements;
using WellaRia.Services.Projects;
using WellaRia.Services.Recordings;
using WellaRia.Services.Repositories;

namespace WellaRia.Services.ProjectItem
{
	public class ProjectItemSummaryFactory : IProjectItemSummaryFactory
	{
		public CreateSummaryOperation CreateSummaryOperation(IProjectContext projectContext)
		{
			return new (projectContext);
		}
	}
}
