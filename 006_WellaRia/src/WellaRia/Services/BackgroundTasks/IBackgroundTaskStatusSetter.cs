namespace WellaRia.Services.BackgroundTasks;

/// <summary>
/// Lets a long-running domain operation (saving the project) report its status to the background task running it.
/// </summary>
public interface IBackgroundTaskStatusSetter
{
    string StatusMessage { get; set; }
}
