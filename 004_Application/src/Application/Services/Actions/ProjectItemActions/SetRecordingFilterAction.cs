using Application.Services.Actions.UserInputPrompts;
using Application.Services.Predicate;
using Domain.Services.DomainEvents;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Entities.SelectionCriteria;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.ProjectItems;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectItemActions;

/// <summary>
///     Takes in user input and sets the Filter on the selected <see cref="Recording"/>.
/// </summary>
public class SetRecordingFilterAction : ProjectItemAction
{
    /// <summary>
    /// Kept here because CanExecute opens its own unit of work outside the one passed to
    /// ActOnProjectItemAsync.
    /// </summary>
    private readonly IProjectContext _projectContext;
    private readonly ILoadingPromptDialogWindowService _loadingPrompt;
    private readonly IErrorDialogWindowService _errorDialog;
    private readonly IUserDefineFilterPrompt _defineFilterPrompt;
    private readonly IDomainEventPublisher _domainEventPublisher;
    private readonly ILogger<SetRecordingFilterAction> _logger;

    /// <summary>
    ///     Constructs a new instance of the <see cref="SetRecordingFilterAction"/>
    /// </summary>
    /// <param name="projectContext">
    ///     The <see cref="IProjectContext"/> used to create unit of works.
    /// </param>
    /// <param name="selectedProjectItemService">
    ///     The user project selection service for getting information on the currently selected item.
    /// </param>
    /// <param name="projectItemHandleService">
    ///     The service for converting the selected project item into a handle.
    /// </param>
    /// <param name="loadingPromptService">
    ///     The service for showing loading prompts.
    /// </param>
    /// <param name="errorDialogService">
    ///     The service for showing error dialogs.
    /// </param>
    /// <param name="userDefineFilterPromptService">
    ///     The user prompt service for getting recording filter definitions.
    /// </param>
    /// <param name="domainEventPublisher">
    ///     The domain event publisher for publishing domain events.
    /// </param>
    /// <param name="logger">
    ///     The logger for this action.
    /// </param>
    public SetRecordingFilterAction(
        IProjectContext projectContext,
        ISelectedProjectItemService selectedProjectItemService,
        IProjectItemHandleService projectItemHandleService,
        ILoadingPromptDialogWindowService loadingPromptService,
        IErrorDialogWindowService errorDialogService,
        IUserDefineFilterPrompt userDefineFilterPromptService,
        IDomainEventPublisher domainEventPublisher,
        ILogger<SetRecordingFilterAction> logger)
        : base(projectContext, selectedProjectItemService, projectItemHandleService, logger)
    {
        _projectContext = projectContext;
        _loadingPrompt = loadingPromptService;
        _errorDialog = errorDialogService;
        _defineFilterPrompt = userDefineFilterPromptService;
        _domainEventPublisher = domainEventPublisher;
        _logger = logger;
    }

    /// <summary>
    ///     Asks the user to define the Blockade Filter on the selected project item.
    /// </summary>
    /// <param name="uow">
    ///     The unit of work used for this action
    /// </param>
    /// <param name="projectItem">
    ///     The selected project item to act on
    /// </param>
    /// <param name="projectItemHandle">
    ///     The handle for the selected project item.
    /// </param>
    /// <exception cref="InvalidOperationException">
    ///     If the filter configuration submitted by the user is invalid.
    /// </exception>
    protected override async Task ActOnProjectItemAsync(
        IUnitOfWork uow,
        IProjectItem projectItem,
        ProjectItemHandle projectItemHandle)
    {
        // CanExecute admits only Recording, so this cast is expected to yield a non-null value
        // here.
        var recording = projectItem as Recording;
        try
        {
            _logger.LogInformation(
                $"Prompting user to define Recording Filter for {recording.SampleName}");

            // The prompt starts from a copy of the current clauses, or from an empty list when
            // there is no filter yet.
            IUserDefinedFilterConfiguration filterConfiguration = new UserDefinedRecordingFilterConfiguration(
                (recording.Filter?.UserDefinedClauses ?? Array.Empty<IUserDefinedClause>()).ToList());

            // Only blockade properties are offered for recording filters.
            var predicateProperties = PredicatePropertyItemListFactory.CreateBlockadeProperties();

            var filterConfigurationFromUser = await _defineFilterPrompt.PromptUserAsync(
                filterConfiguration,
                predicateProperties);

            if (filterConfigurationFromUser == null)
            {
                _logger.LogInformation("User cancelled setting Recording filter");
                return;
            }

            // Cast throws InvalidCastException if any clause is not a RecordingFilterClause; this
            // happens before the validity check and goes through the catch, which shows the dialog
            // and rethrows.
            var recordingFilterConfiguration = filterConfigurationFromUser.SelectedPredicateClauses
                .Cast<RecordingFilterClause>().ToList();

            _loadingPrompt.SetLoadingPromptText("Updating Recording Filter...");

            if (!filterConfigurationFromUser.ConfigurationIsValid())
            {
                throw new InvalidOperationException("Invalid filter configuration");
            }

            // Deletion needs both zero clauses and an existing filter; with zero clauses and no
            // filter, the else branch runs and CreateFilter receives an empty list.
            if (recordingFilterConfiguration.Count == 0 && recording.Filter != null)
            {
                recording.DeleteFilter();
                _logger.LogInformation("Deleted Recording filter");
            }
            else
            {
                if (recording.Filter == null)
                {
                    // Creation uses the cast list, while the update below passes the selected
                    // clauses without the cast.
                    recording.CreateFilter(recordingFilterConfiguration);

                    _logger.LogInformation("Created Recording filter");
                }
                else
                {
                    recording.Filter.UpdateClauses(filterConfigurationFromUser.SelectedPredicateClauses.ToList());

                    _logger.LogInformation("Updated existing recording filter");
                }
            }

            // The event is published only after a successful commit; if Commit throws, no event is
            // published.
            uow.Commit();

            _domainEventPublisher.PublishEvent(new RecordingFilterUpdatedEvent(projectItemHandle));

            _logger.LogInformation("Set Recording Filter Action completed successfully");
        }
        catch (Exception ex)
        {
            // The dialog is shown and the error logged before rethrowing, so the caller also sees
            // the failure.
            await _errorDialog.OpenDialogWindowAsync("Error setting Recording filter", ex);

            _logger.LogError(
                ex,
                "Error setting Recording filter");

            throw;
        }
        finally
        {
            // Runs on every path, including cancel and failure, so the loading prompt never stays
            // open.
            _loadingPrompt.CloseLoadingPromptDialog();
        }
    }

    /// <summary>
    ///     Determines whether or not this action can act on the given <see cref="IProjectItem"/>: it must be a
    ///     Recording that no measurement has as a child recording.
    /// </summary>
    /// <param name="projectItem">
    ///     The project item - should be a Recording.
    /// </param>
    /// <returns>
    ///     <see langword="true"/> if the project item is a Recording not used by any measurement; otherwise,
    ///     <see langword="false"/>.
    /// </returns>
    protected override bool CanExecute(IProjectItem projectItem)
    {
        if (projectItem is Recording recording)
        {
            // Each call opens and disposes a separate unit of work. Any measurement having this
            // recording as a child recording blocks the action.
            using var uow = _projectContext.CreateUnitOfWork();
            return !uow.MeasurementRepository.GetAllWithChildRecording(recording).Any();
        }

        return false;
    }
}
