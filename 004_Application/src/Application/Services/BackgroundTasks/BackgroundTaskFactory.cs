/*
 * Creates save-project tasks. Each call returns a new task, and all of them share the project
 * context injected into the factory.
 */
using Application.Services.BackgroundServices;
using WellaRia.Services.Projects;
using IdsInfrastructure.Services.BackgroundTasks;

namespace Application.Services.BackgroundTasks
{
    public class BackgroundTaskFactory : IBackgroundTaskFactory
    {
        IProjectContext _projectContext;

        public BackgroundTaskFactory(IProjectContext projectContext)
        {
            _projectContext = projectContext;
        }

        public IBackgroundTask CreateSaveProjectBackgroundTask()
        {
            return new SaveProjectBackgroundTask(_projectContext);
        }
    }
}
