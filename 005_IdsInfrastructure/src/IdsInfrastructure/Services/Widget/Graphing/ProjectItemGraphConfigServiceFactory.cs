/*
 * Builds a graph-configuration service bound to the current project's shared database. It takes
 * the project's shared database file handle, opens a database context on that file path, wraps the
 * context in a widget query service and hands all three to the new service. The returned service
 * owns the file handle and releases it when disposed.
 */
using WellaRia.Services.Projects;
using IdsInfrastructure.EF;
using IdsInfrastructure.Services.Repositories.QueryServices;

namespace IdsInfrastructure.Services.Widget.Graphing
{
    public class ProjectItemGraphConfigServiceFactory : IProjectItemGraphConfigServiceFactory
    {
        private readonly IProjectContext _projectContext;

        public ProjectItemGraphConfigServiceFactory(
            IProjectContext projectContext)
        {
            _projectContext = projectContext;
        }

        public ProjectItemGraphConfigService CreateGraphConfigService()
        {
            var currentProject = _projectContext.CurrentProject;
            // Without a current project there is no shared database to open, so the call throws
            // instead of returning a service.
            if (currentProject == null)
            {
                throw new InvalidOperationException("Project context is not set");
            }
            var sharedDbFileHandle = currentProject.GetSharedDbFileHandle();
            var dbContext = new LocalIdsDbContext(sharedDbFileHandle.FilePath);
            var widgetQueryService = new WidgetQueryService(dbContext);
            return new ProjectItemGraphConfigService(widgetQueryService, dbContext, sharedDbFileHandle);
        }
    }
}
