/*
 * Reads and writes a project item's graph configuration against one database context. Reads go
 * through the widget query service and take its first result, while adds and updates are saved
 * straight away. Disposing releases the shared database file handle that the context was opened
 * on; the context itself is not disposed here.
 */
using WellaRia.Entities;
using IdsInfrastructure.DataStructures.Widgets;
using IdsInfrastructure.EF;
using IdsInfrastructure.Services.Repositories.QueryServices;
using ValmemexCommon.Files;

namespace IdsInfrastructure.Services.Widget.Graphing
{
    public class ProjectItemGraphConfigService : IProjectItemGraphConfigService, IDisposable
    {
        private readonly IWidgetQueryService _widgetQueryService;
        private readonly LocalIdsDbContext _dbContext;
        private readonly ValmemexFileHandle _sharedDbFileHandle;
        
        public ProjectItemGraphConfigService(IWidgetQueryService widgetQueryService,
            LocalIdsDbContext dbContext, ValmemexFileHandle sharedDbFileHandle)
        {
            _widgetQueryService = widgetQueryService;
            _dbContext = dbContext;
            _sharedDbFileHandle = sharedDbFileHandle;
        }
        
        public ProjectItemGraphConfig? GetFromProjectItem(IProjectItem projectItem)
        {
            // FirstOrDefault gives null when the query returns nothing, and only the first result
            // is used when several match.
            return _widgetQueryService.GetGraphConfigFromProjectItem(projectItem).FirstOrDefault();
        }

        public void AddNewGraphConfig(ProjectItemGraphConfig graphConfig)
        {
            _dbContext.GraphConfig.Add(graphConfig);
            // Each write is committed as soon as it is made, so callers have no separate save step
            // to remember.
            _dbContext.SaveChanges();
        }

        public void SaveGraphConfig(ProjectItemGraphConfig graphConfig)
        {
            _dbContext.GraphConfig.Update(graphConfig);
            _dbContext.SaveChanges();
        }

        public void Dispose()
        {
            // Releases the file handle that the factory obtained for this service, so the service
            // should be disposed once the caller is done with it.
            _sharedDbFileHandle.Dispose();
        }
    }
}
