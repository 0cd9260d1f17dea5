namespace IdsInfrastructure.Services.BackgroundTasks;

/// <summary>
/// A long-running task (e.g. saving the project) run off the UI thread by the background task service.
/// </summary>
public interface IBackgroundTask
{
    event EventHandler? StatusChanged;

    string StatusMessage { get; }

    void Execute();
}
