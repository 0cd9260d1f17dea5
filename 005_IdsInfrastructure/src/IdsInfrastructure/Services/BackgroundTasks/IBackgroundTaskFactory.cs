/*
 * Creates background tasks; here only the project-saving one.
 */
namespace IdsInfrastructure.Services.BackgroundTasks;

public interface IBackgroundTaskFactory
{
    IBackgroundTask CreateSaveProjectBackgroundTask();
}
