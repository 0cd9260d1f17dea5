/*
 * Deletes a multi-selection of two or more project items after the user confirms. CanExecute and
 * ExecuteAsync both filter the selection to handles that resolve and that a delete operation
 * supports. CanExecute caches its answer per selection sequence behind a lock, and ExecuteAsync
 * clears that cache before and after running so a later check sees the changed project. Deletion
 * runs through ProjectItemDeleter.DeleteEach on a thread pool thread under a loading dialog, and
 * the failures it returns are summarised in one error dialog listing at most three of them.
 */
using WellaRia.Entities.Recordings;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using WellaRia.ValueObjects;
using Application.Services.Actions.UserInputPrompts;
using IdsInfrastructure.Services.ProjectItems;
using IdsInfrastructure.Services.Windows;
using Application.Services.Actions.ProjectActions;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectItemActions;

/// <summary>
/// Deletes the project items currently selected in the project tree.
/// </summary>
public class MultiDeleteProjectItemsAction : IProjectAction
{
    private readonly ISelectedProjectItemsService _selectedProjectItemsService;
    private readonly IProjectContext _projectContext;
    private readonly IProjectItemHandleService _projectItemHandleService;
    private readonly IProjectItemOperationFactory _projectItemOperationFactory;
    private readonly ProjectItemDeleter _projectItemDeleter;
    private readonly ILoadingPromptDialogWindowService _loadingPrompt;
    private readonly IErrorDialogWindowService _errorDialog;
    private readonly IUserDeleteProjectItemPrompt _confirmDeleteProjectItemPrompt;
    private readonly IProjectItemNameService _projectItemNameService;
    private readonly ILogger<MultiDeleteProjectItemsAction> _logger;
    /// <summary>
    /// Cap on failure lines in the error dialog; with 5 failures, 3 are listed and an extra line
    /// reports the other 2.
    /// </summary>
    private const int _maxFailuresListed = 3;

    /// <summary>
    /// Guards _cachedSelection and _cachedCanExecute, which CanExecute writes and
    /// _clearCanExecuteCache resets from ExecuteAsync.
    /// </summary>
    private readonly object _canExecuteCacheLock;
    /// <summary>
    /// Selection the cached answer belongs to; null means there is no cached answer, and
    /// _cachedCanExecute is only read while this is non-null.
    /// </summary>
    private List<ProjectItemHandle>? _cachedSelection;
    private bool _cachedCanExecute;

    public MultiDeleteProjectItemsAction(
        ISelectedProjectItemsService selectedProjectItemsService,
        IProjectContext projectContext,
        IProjectItemHandleService projectItemHandleService,
        IProjectItemOperationFactory projectItemOperationFactory,
        ProjectItemDeleter projectItemDeleter,
        ILoadingPromptDialogWindowService loadingPrompt,
        IErrorDialogWindowService errorDialog,
        IUserDeleteProjectItemPrompt confirmDeleteProjectItemPrompt,
        IProjectItemNameService projectItemNameService,
        ILogger<MultiDeleteProjectItemsAction> logger)
    {
        _selectedProjectItemsService = selectedProjectItemsService;
        _projectContext = projectContext;
        _projectItemHandleService = projectItemHandleService;
        _projectItemOperationFactory = projectItemOperationFactory;
        _projectItemDeleter = projectItemDeleter;
        _loadingPrompt = loadingPrompt;
        _errorDialog = errorDialog;
        _confirmDeleteProjectItemPrompt = confirmDeleteProjectItemPrompt;
        _projectItemNameService = projectItemNameService;
        _logger = logger;
        _canExecuteCacheLock = new object();
    }

    private void _clearCanExecuteCache()
    {
        lock (_canExecuteCacheLock)
        {
            _cachedSelection = null;
        }
    }

    public bool CanExecute()
    {
        List<ProjectItemHandle> currentSelection;
        bool canExecute;

        try
        {
            currentSelection = _selectedProjectItemsService.SelectedProjectItems.ToList();
            // Fewer than two selected items return false without reading or changing the cache.
            if (currentSelection.Count < 2)
            {
                return false;
            }

            lock (_canExecuteCacheLock)
            {
                // SequenceEqual compares element by element in order, so the same items selected
                // in another order miss the cache and are filtered again.
                if (_cachedSelection != null && _cachedSelection.SequenceEqual(currentSelection))
                {
                    return _cachedCanExecute;
                }
            }

            // Filtering runs outside the lock, so two concurrent checks can both compute; the last
            // one to store its result is what stays cached.
            canExecute = _filterToDeletableHandles(currentSelection).Count > 0;

            lock (_canExecuteCacheLock)
            {
                _cachedSelection = currentSelection;
                _cachedCanExecute = canExecute;
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error checking if multi-delete project item action can execute.");
            return false;
        }

        return canExecute;
    }

    // "<name> (<recording type>)" — falls back to the item id so a stale handle never breaks the popup.
    private string _resolveItemDescriptor(ProjectItemHandle handle)
    {
        try
        {
            var projectItem = _projectItemHandleService.ResolveHandle(handle);
            var name = _projectItemNameService.ResolveItemName(projectItem);
            // Items that are not a Recording get the type label Unknown.
            var typeLabel = (projectItem as Recording)?.RecordingType.ToString() ?? "Unknown";
            return $"{name} ({typeLabel})";
        }
        catch
        {
            return $"{handle.ProjectItemId}";
        }
    }

    private string _resolveFailureLabel(ProjectItemHandle handle, WellaRia.Entities.IProjectItem? projectItem)
    {
        if (projectItem == null)
        {
            // A null item means the deleter never resolved it, so only the id is available; a name
            // lookup that throws also falls back to the id.
            return $"{handle.ProjectItemId}";
        }

        try
        {
            return _projectItemNameService.ResolveItemName(projectItem);
        }
        catch
        {
            return $"{handle.ProjectItemId}";
        }
    }

    // Keep only the handles the delete-operation can actually delete. Used by CanExecute to avoid
    // enabling the menu item and then showing an empty (or all-blocked) confirmation popup.
    private List<ProjectItemHandle> _filterToDeletableHandles(List<ProjectItemHandle> handles)
    {
        // The delete operation is created against this short-lived unit of work, which is disposed
        // when the method returns.
        using var readUow = _projectContext.CreateUnitOfWork();
        var deleteOperation = _projectItemOperationFactory.CreateDeleteOperation(readUow);

        // ToList forces the lazy Where to run before the unit of work is disposed; a deferred
        // query would evaluate the delete operation only after disposal.
        return handles
            .Where(handle =>
                _projectItemHandleService.TryResolveHandle(handle, out var projectItem)
                && deleteOperation.ProjectItemSupported(projectItem))
            .ToList();
    }

    public async Task ExecuteAsync()
    {
        var selectedHandles = _selectedProjectItemsService.SelectedProjectItems.ToList();
        if (selectedHandles.Count < 2)
        {
            return;
        }

        // Cleared up front so CanExecute recomputes instead of reusing an answer cached before
        // this run.
        _clearCanExecuteCache();

        try
        {
            var deletableHandles = _filterToDeletableHandles(selectedHandles);
            if (deletableHandles.Count == 0)
            {
                return;
            }

            _logger.LogInformation($"Prompting user to confirm deletion of {deletableHandles.Count} Project Items...");
            // Labels resolved after filtering, so the popup lists exactly what gets deleted.
            var itemLabels = deletableHandles.Select(_resolveItemDescriptor).ToList();
            // The second argument is the number of selected items that were filtered out; with 5
            // selected and 3 deletable, the prompt lists 3 labels and reports 2.
            var confirmation = await _confirmDeleteProjectItemPrompt.PromptUserAsync(itemLabels, selectedHandles.Count - deletableHandles.Count);
            if (!confirmation.DeleteDesired)
            {
                return;
            }

            await _loadingPrompt.ShowLoadingPromptDialog($"Deleting {deletableHandles.Count} Project Items...");

            // Each handle is resolved inside the unit of work DeleteEach supplies, and its id is
            // the label it gets on failure. Each returned failure holds the handle, the resolved
            // item if there is one, and the exception.
            var failures = await Task.Run(() => _projectItemDeleter.DeleteEach(
                deletableHandles,
                (handle, uow) => _projectItemHandleService.ResolveHandle(handle, uow),
                handle => $"{handle.ProjectItemId}"));

            // Closed before the error dialog opens. The finally block closes it again and also
            // runs after the early returns, where the dialog was never shown.
            _loadingPrompt.CloseLoadingPromptDialog();

            if (failures.Count > 0)
            {
                var detailLines = string.Join(
                    "\n",
                    failures.Take(_maxFailuresListed).Select(
                        f => $"- {_resolveFailureLabel(f.Item, f.ProjectItem)}: {f.Exception.Message}"));

                var failureMessage = $"Failed to delete {failures.Count} of {deletableHandles.Count} selected recordings:\n{detailLines}";
                if (failures.Count > _maxFailuresListed)
                {
                    failureMessage += $"\n...and {failures.Count - _maxFailuresListed} more. See the log for details.";
                }

                await _errorDialog.OpenDialogWindowAsync("Some Items Could Not Be Deleted", failureMessage);
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error occurred while deleting selected project items.");
            await _errorDialog.OpenDialogWindowAsync("Error Deleting Project Items", e);
        }
        finally
        {
            _loadingPrompt.CloseLoadingPromptDialog();
            _clearCanExecuteCache();
        }
    }
}
