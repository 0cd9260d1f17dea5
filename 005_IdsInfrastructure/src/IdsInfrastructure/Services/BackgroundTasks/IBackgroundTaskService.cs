namespace IdsInfrastructure.Services.BackgroundTasks;

/// <summary>
/// Runs one background task at a time and reports its status messages.
/// </summary>
public interface IBackgroundTaskService
{
    event EventHandler<string>? StatusChanged;

    bool IsTaskInProgress { get; }

    Task StartTask(IBackgroundTask task);

    Task StartSaveProjectBackgroundTask();
}
