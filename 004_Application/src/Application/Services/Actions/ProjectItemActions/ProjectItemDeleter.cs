using WellaRia.Entities;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectItemActions;

/// <summary>
///     Deletes the selected project items through the project context. Each deletion is committed on its own, so one
///     that fails does not revert the deletions that succeeded. The ones that failed are reported.
/// </summary>
public class ProjectItemDeleter
{
    private readonly IProjectContext _projectContext;
    private readonly IProjectItemOperationFactory _projectItemOperationFactory;
    private readonly ILogger<ProjectItemDeleter> _logger;

    /// <summary>
    ///     Constructs a new <see cref="ProjectItemDeleter" /> instance, using the given
    ///     <see cref="IProjectContext" /> to create unit of works.
    /// </summary>
    /// <param name="projectContext">
    ///     The <see cref="IProjectContext" /> to use.
    /// </param>
    /// <param name="projectItemOperationFactory">
    ///     The <see cref="IProjectItemOperationFactory" /> to use for creating
    ///     <see cref="IProjectItemOperationVisitor" />s.
    /// </param>
    /// <param name="logger">
    ///     The <see cref="ILogger{TCategoryName}" /> to be used to log events about this service.
    /// </param>
    public ProjectItemDeleter(
        IProjectContext projectContext,
        IProjectItemOperationFactory projectItemOperationFactory,
        ILogger<ProjectItemDeleter> logger)
    {
        _projectContext = projectContext;
        _projectItemOperationFactory = projectItemOperationFactory;
        _logger = logger;
    }

    /// <summary>
    ///     Deletes each of the given items, committing every deletion in its own unit of work.
    /// </summary>
    /// <typeparam name="TItem">
    ///     The type of the items to delete, for example a tree item model.
    /// </typeparam>
    /// <param name="items">
    ///     The items to delete. These may be a subset of items in the project, for example selected tree items, or
    ///     loaded aggregate roots.
    /// </param>
    /// <param name="describe">
    ///     A function returning the name to use for an item when reporting it - used in the log and in the
    ///     failure summary.
    /// </param>
    /// <returns>
    ///     The items that could not be deleted, together with the exception raised while deleting them. This
    ///     collection is empty if every item was deleted successfully.
    /// </returns>
    public IReadOnlyList<Failure<TItem>> DeleteEach<TItem>(
        IEnumerable<TItem> items,
        Func<TItem, string> describe)
        where TItem : IProjectItem
    {
        // The item is its own project item, so the unit of work is ignored; this overload is for
        // items that already implement IProjectItem.
        return DeleteEach(items, (item, _) => item, describe);
    }

    /// <summary>
    ///     Deletes the project item that each of the given items resolves to, committing every deletion in its own unit of
    ///     work.
    /// </summary>
    /// <remarks>
    ///     Each item's project item is resolved within the unit of work the deletion is committed in, so that if committing
    ///     fails, the project item being deleted is not left behind as a stale, detached instance.
    /// </remarks>
    /// <typeparam name="TItem">
    ///     The type of the items to delete, for example a tree item model.
    /// </typeparam>
    /// <param name="items">
    ///     The items to delete. These may be a subset of items in the project, for example selected tree items, or
    ///     loaded aggregate roots.
    /// </param>
    /// <param name="resolve">
    ///     A function resolving an item to the project item to delete, within the given unit of work.
    /// </param>
    /// <param name="describe">
    ///     A function returning the name to use for an item when reporting it - used in the log and in the
    ///     failure summary.
    /// </param>
    /// <returns>
    ///     The items that could not be deleted, together with the exception raised while deleting them. This
    ///     collection is empty if every item was deleted successfully.
    /// </returns>
    public IReadOnlyList<Failure<TItem>> DeleteEach<TItem>(
        IEnumerable<TItem> items,
        Func<TItem, IUnitOfWork, IProjectItem> resolve,
        Func<TItem, string> describe)
    {
        // Stays empty when every deletion succeeds or when items is empty; only failed items are
        // added.
        var failures = new List<Failure<TItem>>();

        foreach (var item in items)
        {
            // Declared outside the try so the catch can record it; it stays null if creating the
            // unit of work or resolving the item threw.
            IProjectItem? projectItem = null;

            try
            {
                // A fresh unit of work per item, disposed at the end of each iteration, so a
                // failure rolls back only that item.
                using var uow = _projectContext.CreateUnitOfWork();

                projectItem = resolve(item, uow);

                // The delete operation is bound to this unit of work, so it must be created from
                // uow for Commit to include the deletion.
                projectItem.Accept(_projectItemOperationFactory.CreateDeleteOperation(uow));
                uow.Commit();
            }
            catch (DomainEventPublishingException ex)
            {
                // A handler failed, but the deletion itself was committed.
                _logger.LogError(
                    ex,
                    $"Project item {describe(item)} was deleted, but handling its deletion failed.");
            }
            catch (Exception ex)
            {
                // Logging and recording the failure do not stop the loop; the remaining items are
                // still deleted.
                _logger.LogError(ex, $"Error occurred while deleting project item {describe(item)}.");

                // ProjectItem is null here when resolve threw; otherwise it is the instance whose
                // deletion failed to commit.
                failures.Add(new Failure<TItem>(item, projectItem, ex));
            }
        }

        // Items whose commit succeeded but whose event handling failed are not included; they were
        // only logged above.
        return failures;
    }

    /// <summary>
    ///     An item that could not be deleted by <see cref="ProjectItemDeleter.DeleteEach{TItem}(System.Collections.Generic.IEnumerable{TItem}, System.Func{TItem, string})" />.
    /// </summary>
    /// <typeparam name="TItem">
    ///     The type of the items given for deletion, for example a tree item model.
    /// </typeparam>
    /// <param name="Item">
    ///     The item as given, for example a tree item model.
    /// </param>
    /// <param name="ProjectItem">
    ///     The resolved project item to delete, or <see langword="null" /> if resolving it was what failed.
    /// </param>
    /// <param name="Exception">
    ///     The exception raised while deleting the item.
    /// </param>
    public sealed record Failure<TItem>(
        TItem Item,
        IProjectItem? ProjectItem,
        Exception Exception);
}
