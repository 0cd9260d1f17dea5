using Application.Services.Actions.UserInputPrompts;
using Application.Services.Predicate;
using Domain.Services.DomainEvents;
using WellaRia.DomainEvents.Measurements;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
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
///     Sets the filter on the selected <see cref="CalibratedMeasurement" />.
/// </summary>
public class SetCalibratedMeasurementFilterAction : ProjectItemAction
{
    private readonly IDomainEventPublisher _domainEventPublisher;
    private readonly IErrorDialogWindowService _errorDialog;
    private readonly ILoadingPromptDialogWindowService _loadingPrompt;
    private readonly IUserDefineFilterPrompt _defineFilterPrompt;
    private readonly ILogger<SetCalibratedMeasurementFilterAction> _logger;

    /// <summary>
    ///     Constructs a new <see cref="SetCalibratedMeasurementFilterAction" /> with the given dependencies.
    /// </summary>
    /// <param name="domainEventPublisher">
    ///     The domain event publisher used to publish domain events related to the project item.
    /// </param>
    /// <param name="errorDialog">
    ///     The dialog window service used to inform the user of errors that occur during the action.
    /// </param>
    /// <param name="loadingPrompt">
    ///     The service used to inform the user that a long-running action is ongoing.
    /// </param>
    /// <param name="defineFilterPrompt">
    ///     The user prompt used to define filter clauses for the project item.
    /// </param>
    /// <param name="projectContext">
    ///     The project context used to create unit of works.
    /// </param>
    /// <param name="selectedProjectItemService">
    ///     The <see cref="ISelectedProjectItemService" /> that provides information about the currently selected
    ///     project item.
    /// </param>
    /// <param name="projectItemHandleService">
    ///     The <see cref="IProjectItemHandleService" /> that resolves a project item to its handle.
    /// </param>
    /// <param name="logger">
    ///     The logger for this action.
    /// </param>
    public SetCalibratedMeasurementFilterAction(
        IDomainEventPublisher domainEventPublisher,
        IErrorDialogWindowService errorDialog,
        ILoadingPromptDialogWindowService loadingPrompt,
        IUserDefineFilterPrompt defineFilterPrompt,
        IProjectContext projectContext,
        ISelectedProjectItemService selectedProjectItemService,
        IProjectItemHandleService projectItemHandleService,
        ILogger<SetCalibratedMeasurementFilterAction> logger)
        : base(projectContext, selectedProjectItemService, projectItemHandleService, logger)
    {
        _domainEventPublisher = domainEventPublisher;
        _errorDialog = errorDialog;
        _loadingPrompt = loadingPrompt;
        _defineFilterPrompt = defineFilterPrompt;
        _logger = logger;
    }

    /// <summary>
    ///     Prompts the user to define a new filter (or update the existing one) and sets it on the selected calibrated
    ///     measurement.
    /// </summary>
    /// <param name="uow">
    ///     The unit of work to use for data retrieval and commit.
    /// </param>
    /// <param name="projectItem">
    ///     The currently selected project item - a calibrated measurement.
    /// </param>
    /// <param name="projectItemHandle">
    ///     The handle of the currently selected project item.
    /// </param>
    protected override async Task ActOnProjectItemAsync(
        IUnitOfWork uow,
        IProjectItem projectItem,
        ProjectItemHandle projectItemHandle)
    {
        // CanExecute admits only CalibratedMeasurement, so this cast is expected to yield a
        // non-null value here.
        var calibratedMeasurement = projectItem as CalibratedMeasurement;

        try
        {
            _logger.LogInformation("Propting user to defined Calibrated Measurement Filter configuration...");

            // The prompt starts from a copy of the current clauses, or from an empty list when
            // there is no filter yet.
            var filterConfiguration = new UserDefinedCalibratedMeasurementFilterConfiguration(
                (calibratedMeasurement.Filter?.UserDefinedClauses ?? Array.Empty<IUserDefinedClause>()).ToList());

            // All predicate properties are offered here, whereas recording filters are limited to
            // blockade properties.
            var predicateProperties = PredicatePropertyItemListFactory.CreateAllProperties();

            var filterConfigurationResult = await _defineFilterPrompt.PromptUserAsync(
                                             filterConfiguration,
                                             predicateProperties);

            // Cancelling returns before any change; the finally block still closes the loading
            // prompt.
            if (filterConfigurationResult == null)
            {
                _logger.LogInformation("User cancelled the Measurement Filter dialog.");
                return;
            }

            _loadingPrompt.SetLoadingPromptText("Updating Measurement Filter...");

            // Checked after the loading text is set; the ArgumentException goes through the catch,
            // which shows the dialog and rethrows.
            if (!filterConfigurationResult.ConfigurationIsValid())
            {
                throw new ArgumentException("Invalid filter configuration.");
            }

            // Zero selected clauses means the filter is removed; DeleteFilter is called even when
            // there is no filter.
            if (filterConfigurationResult.SelectedPredicateClauses.Count == 0)
            {
                _logger.LogInformation("No clauses selected. Deleting existing filter if any...");
                calibratedMeasurement.DeleteFilter();
            }
            else
            {
                // A new filter is created only when none exists; otherwise the existing filter
                // keeps its identity and only its clauses change.
                if (calibratedMeasurement.Filter == null)
                {
                    _logger.LogInformation("Creating and assigning new filter with selected clauses...");
                    calibratedMeasurement.SetFilter(filterConfigurationResult.SelectedPredicateClauses.ToList());
                }
                else
                {
                    _logger.LogInformation("Updating existing filter with selected clauses...");
                    calibratedMeasurement.Filter.UpdateClauses(
                        filterConfigurationResult.SelectedPredicateClauses.ToList());
                }
            }

            // The event is published only after a successful commit; if Commit throws, no event is
            // published.
            uow.Commit();

            _domainEventPublisher.PublishEvent(
                new CalibratedMeasurementFilterUpdatedEvent(projectItemHandle));

            _logger.LogInformation("Filter updated.");
        }
        catch (Exception ex)
        {
            // The dialog is shown before logging, and the exception is then rethrown so the caller
            // also sees the failure.
            await _errorDialog.OpenDialogWindowAsync("Error Setting Calibrated Measurement Filter", ex);
            _logger.LogInformation(ex, "Error setting Calibrated Measurement Filter.");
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
    ///     Determines whether or not this action can act on the given project item - a calibrated measurement.
    /// </summary>
    /// <param name="projectItem">
    ///     The project item - should be a calibrated measurement.
    /// </param>
    /// <returns>
    ///     <see langword="true" /> if the project item is a calibrated measurement; otherwise, <see langword="false" />.
    /// </returns>
    protected override bool CanExecute(IProjectItem projectItem)
    {
        return projectItem is CalibratedMeasurement;
    }
}
