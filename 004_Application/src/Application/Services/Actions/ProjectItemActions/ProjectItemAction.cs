/*
 * Base for actions that work on the single selected project item; subclasses supply a type check
 * and the work itself. ExecuteAsync resolves the selected handle in a fresh unit of work on a
 * thread pool thread, re-checks the subclass predicate and then awaits the work. The public
 * CanExecute resolves the handle without a unit of work.
 */
using WellaRia.Entities;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.ProjectItems;
using Application.Services.Actions.ProjectActions;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectItemActions;

public abstract class ProjectItemAction : IProjectAction
{
    private readonly ISelectedProjectItemService _selectedProjectItemService;
    private readonly IProjectItemHandleService _projectItemHandleService;
    private readonly ILogger<ProjectItemAction> _logger;

    protected ProjectItemAction(IProjectContext projectContext, ISelectedProjectItemService selectedProjectItemService, IProjectItemHandleService projectItemHandleService, ILogger<ProjectItemAction> logger)
    {
        _selectedProjectItemService = selectedProjectItemService;
        _projectItemHandleService = projectItemHandleService;
        _logger = logger;

        ProjectContext = projectContext;
    }

    protected IProjectContext ProjectContext { get; }

    public async Task ExecuteAsync()
    {
        // The whole body, including the subclass work, runs on a thread pool thread. Every
        // exception is logged here rather than rethrown, so the returned task completes normally.
        await Task.Run(async () =>
        {
            try
            {
                // Declared inside the lambda, so the unit of work stays open until
                // ActOnProjectItemAsync finishes and is disposed afterwards.
                using var uow = ProjectContext.CreateUnitOfWork();

                var maybeSelectedProjectItemHandle = _selectedProjectItemService.SelectedProjectItem;
                if (maybeSelectedProjectItemHandle == null)
                {
                    // Thrown only to reach the catch below, where it is logged.
                    throw new InvalidOperationException("No project item is selected.");
                }

                var selectedProjectItem = _projectItemHandleService.ResolveHandle(maybeSelectedProjectItemHandle.Value, uow);
                // The public CanExecute result may be stale by now, so the predicate is re-applied
                // to the item resolved in this unit of work, and a mismatch ends the action
                // quietly.
                if (!CanExecute(selectedProjectItem))
                {
                    return;
                }

                await ActOnProjectItemAsync(uow, selectedProjectItem, maybeSelectedProjectItemHandle.Value);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error executing project item action.");
            }
        });
    }

    public bool CanExecute()
    {
        try
        {
            var maybeSelectedProjectItemHandle = _selectedProjectItemService.SelectedProjectItem;
            if (maybeSelectedProjectItemHandle == null)
            {
                return false;
            }

            var selectedProjectItem = _projectItemHandleService.ResolveHandle(maybeSelectedProjectItemHandle.Value);

            return CanExecute(selectedProjectItem);
        }
        catch (Exception e)
        {
            // Any failure to read or resolve the selection disables the action instead of
            // propagating.
            _logger.LogError(e, "Error checking if project item action can execute.");
            return false;
        }
    }

    protected abstract Task ActOnProjectItemAsync(IUnitOfWork uow, IProjectItem projectItem, ProjectItemHandle projectItemHandle);

    protected abstract bool CanExecute(IProjectItem projectItem);
}
