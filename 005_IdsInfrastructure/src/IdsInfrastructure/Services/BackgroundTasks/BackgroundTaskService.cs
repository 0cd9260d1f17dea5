/*
 * Runs one background task at a time on the thread pool and relays that task's status messages
 * through the service's own StatusChanged event. StartTask fills the single active-task slot,
 * subscribes to the task's event and awaits Execute. Afterwards it unsubscribes, clears the slot
 * and raises an empty status, even when Execute throws, and the exception then reaches the caller.
 * A second StartTask while a task is active shows an error dialog and returns without running the
 * new task.
 */
using IdsInfrastructure.Services.Windows;

namespace IdsInfrastructure.Services.BackgroundTasks;

public class BackgroundTaskService : IBackgroundTaskService
{
    private IErrorDialogWindowService _errorDialogWindowService;
    private IBackgroundTaskFactory _backgroundTaskFactory;
    /// <summary>
    /// Holds a value only while StartTask is awaiting a task. IsTaskInProgress is derived from it.
    /// </summary>
    private IBackgroundTask? _activeBackgroundTask;

    public BackgroundTaskService(IErrorDialogWindowService errorDialogWindowService,
        IBackgroundTaskFactory backgroundTaskFactory)
    {
        _errorDialogWindowService = errorDialogWindowService;
        _backgroundTaskFactory = backgroundTaskFactory;
    }

    public event EventHandler<string>? StatusChanged;

    public bool IsTaskInProgress => _activeBackgroundTask != null;

    private void _statusChangedEventHandler(object? sender, EventArgs e)
    {
        // This handler is attached only to the active task, so the sender is that task and the
        // cast matches it.
        IBackgroundTask sourceBackgroundTask = (IBackgroundTask) sender!;
        StatusChanged?.Invoke(this, sourceBackgroundTask.StatusMessage);
    }

    public async Task StartTask(IBackgroundTask task)
    {
        if (_activeBackgroundTask != null)
        {
            await _errorDialogWindowService.OpenDialogWindowAsync("Background Task Error",
                new Exception("A background task is already in progress."));
            return;
        }

        _activeBackgroundTask = task;
        _activeBackgroundTask.StatusChanged += _statusChangedEventHandler;

        try
        {
            await Task.Run(_activeBackgroundTask.Execute);
        }
        finally
        {
            _activeBackgroundTask.StatusChanged -= _statusChangedEventHandler;
            _activeBackgroundTask = null;
            // The empty message lets listeners clear their status display once the task has
            // finished or failed.
            StatusChanged?.Invoke(this, "");
        }
    }

    public async Task StartSaveProjectBackgroundTask()
    {
        IBackgroundTask saveProjectBackgroundTask = _backgroundTaskFactory.CreateSaveProjectBackgroundTask();
        await StartTask(saveProjectBackgroundTask);
    }
}
