using WellaRia.ValueObjects;
using IdsInfrastructure.Services.ProjectItems;
using IdsInfrastructure.Services.Tabs;
using IdsInfrastructure.Services.Widget;
using IdsInfrastructure.Services.Windows;
using GUI.Services.Project;
using Application.Services.Actions.ProjectActions;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectItemActions;

/// <summary>
/// Displays the current widget for every selected project item. When nothing is multi-selected, it
/// defers to the single-item action.
/// </summary>
public class MultiDisplayWidgetAction : IProjectAction
{
    private readonly ISelectedProjectItemsService _selectedProjectItemsService;
    private readonly IProjectAction _singleItemAction;
    private readonly IWidgetContext _widgetContext;
    private readonly IWidgetContextFactory _widgetContextFactory;
    private readonly IWidgetDisplayService _widgetDisplayService;
    private readonly IProjectDisplayService _projectDisplayService;
    private readonly SynchronizationContext _uiSynchronizationContext;
    private readonly ILoadingPromptDialogWindowService _loadingPrompt;
    private readonly IErrorDialogWindowService _errorDialog;
    private readonly ILogger<MultiDisplayWidgetAction> _logger;

    public MultiDisplayWidgetAction(
        ISelectedProjectItemsService selectedProjectItemsService,
        IProjectAction singleItemAction,
        IWidgetContext widgetContext,
        IWidgetContextFactory widgetContextFactory,
        IWidgetDisplayService widgetDisplayService,
        IProjectDisplayService projectDisplayService,
        SynchronizationContext uiSynchronizationContext,
        ILoadingPromptDialogWindowService loadingPrompt,
        IErrorDialogWindowService errorDialog,
        ILogger<MultiDisplayWidgetAction> logger)
    {
        _selectedProjectItemsService = selectedProjectItemsService;
        _singleItemAction = singleItemAction;
        _widgetContext = widgetContext;
        _widgetContextFactory = widgetContextFactory;
        _widgetDisplayService = widgetDisplayService;
        _projectDisplayService = projectDisplayService;
        _uiSynchronizationContext = uiSynchronizationContext;
        _loadingPrompt = loadingPrompt;
        _errorDialog = errorDialog;
        _logger = logger;
    }

    public bool CanExecute()
    {
        // The single-item path stays in charge when nothing is multi-selected.
        if (_selectedProjectItemsService.SelectedProjectItems.Count == 0)
        {
            return _singleItemAction.CanExecute();
        }

        // Enabled if any selected item is supported. Unsupported ones are filtered out at
        // execution.
        return _selectedProjectItemsService.SelectedProjectItems.Any(_supportsProjectItem);
    }

    /// <summary>
    /// A failing support check counts as unsupported, so one bad handle neither disables the action
    /// nor aborts the batch.
    /// </summary>
    private bool _supportsProjectItem(ProjectItemHandle handle)
    {
        try
        {
            return _widgetContext.SupportsProjectItem(handle);
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Skipping selected project item {Handle}: could not check whether the widget supports it.", handle);
            return false;
        }
    }

    private ITabContext? _displayWidgetOnUiThread(IWidgetContext widgetContextCopy, ProjectItemHandle projectItemHandle)
    {
        // DisplayWidget must run on the UI thread - it constructs a tab/view. Marshal with Send
        // so the caller gets the returned context before adding to it.
        ITabContext? tabContext = null;
        _uiSynchronizationContext.Send(_ => tabContext = _widgetDisplayService.DisplayWidget(widgetContextCopy, projectItemHandle), null);
        return tabContext;
    }

    public async Task ExecuteAsync()
    {
        // An empty multi-selection is handed entirely to the single-item action, with no loading
        // dialog or error handling here.
        if (_selectedProjectItemsService.SelectedProjectItems.Count == 0)
        {
            await _singleItemAction.ExecuteAsync();
            return;
        }

        try
        {
            // The eligible handles are captured once, so the background work iterates a fixed list
            // even if the selection changes.
            var eligibleHandles = _selectedProjectItemsService.SelectedProjectItems.Where(_supportsProjectItem).ToList();
            if (eligibleHandles.Count == 0)
            {
                return;
            }

            var itemWord = eligibleHandles.Count == 1 ? "Project Item" : "Project Items";
            _logger.LogInformation($"Displaying widget for {eligibleHandles.Count} selected {itemWord}...");

            await _loadingPrompt.ShowLoadingPromptDialog($"Displaying widget for {eligibleHandles.Count} {itemWord}...");

            // Work off-thread and dispatch each DisplayWidget to the UI thread via Send (blocks
            // until done), so the loading dialog stays responsive and items are handled in order.
            await Task.Run(() =>
            {
                // Multi-select graph: display the first item in a tab, then add the next ones to
                // that same tab so the widget overlays them instead of opening a separate widget
                // per item.
                if (_widgetContext is IGraphWidgetContext)
                {
                    // The shared _widgetContext is never displayed directly. Each display gets its
                    // own clone.
                    var firstContext = _widgetContextFactory.CloneWidgetContext(_widgetContext);
                    var firstTabContext = _displayWidgetOnUiThread(firstContext, eligibleHandles[0]);

                    var remainingHandles = eligibleHandles.Skip(1).ToList();
                    // Only items that were added successfully are recorded, so the finally marks
                    // exactly those even if an add throws partway through.
                    var extraHandles = new List<ProjectItemHandle>();
                    try
                    {
                        foreach (var handle in remainingHandles)
                        {
                            firstTabContext.AddProjectItemToContext(handle);
                            extraHandles.Add(handle);
                        }
                    }
                    finally
                    {
                        // Mark the context buttons for the overlaid items dirty once, after the
                        // whole batch.
                        foreach (var handle in extraHandles)
                        {
                            _projectDisplayService.ProjectItemContextButtonNeedsUpdate(handle);
                        }
                    }
                    return;
                }

                // Other widgets: one widget per item, each from a fresh clone of the widget context.
                foreach (var handle in eligibleHandles)
                {
                    // A fresh clone per item keeps the widgets from sharing context state.
                    var widgetContextCopy = _widgetContextFactory.CloneWidgetContext(_widgetContext);
                    _displayWidgetOnUiThread(widgetContextCopy, handle);
                }
            });
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error occurred while displaying widget for multiple selected project items.");
            await _errorDialog.OpenDialogWindowAsync("Error Displaying Widget", e);
        }
        finally
        {
            // This also runs on the early return with no eligible items, where no dialog was
            // shown.
            _loadingPrompt.CloseLoadingPromptDialog();
        }
    }
}
