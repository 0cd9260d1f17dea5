/*
 * Creates a measurement subset from a selected calibrated measurement. The user gives filter
 * clauses and a name, and the subset is built from them, added to the repository and committed.
 * The new subset then gets a default graph configuration. CanExecute admits only
 * CalibratedMeasurement items, and ActOnProjectItemAsync relies on that when it casts the item. A
 * cancelled prompt ends the action with nothing written; any failure is shown in an error dialog
 * and logged, and the loading dialog is closed in the finally block on every path.
 */
using Application.Services.Actions.UserInputPrompts;
using WellaRia.DomainEvents.Projects;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using WellaRia.ValueObjects;
using IdsInfrastructure.DataStructures.Widgets;
using IdsInfrastructure.Services.ProjectItems;
using IdsInfrastructure.Services.Widget;
using IdsInfrastructure.Services.Widget.Graphing;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectItemActions
{
    public class CreateMeasurementSubsetAction : ProjectItemAction
    {
        private readonly IUserDefineMeasurementSubsetPrompt _userDefineMeasurementSubsetPrompt;
        private readonly ILoadingPromptDialogWindowService _loadingPrompt;
        private readonly IProjectItemGraphConfigFactory _projectItemGraphConfigFactory;
        private readonly ILogger<CreateMeasurementSubsetAction> _logger;
        private readonly IErrorDialogWindowService _errorDialogWindowService;
        private readonly IProjectItemGraphConfigServiceFactory _graphConfigServiceFactory;

        public CreateMeasurementSubsetAction(
            IUserDefineMeasurementSubsetPrompt userDefineMeasurementSubsetPrompt, 
            IProjectContext projectContext,
            ISelectedProjectItemService selectedProjectItemService,
            IProjectItemHandleService projectItemHandleService,
            ILoadingPromptDialogWindowService loadingPrompt,
            IProjectItemGraphConfigFactory projectItemGraphConfigFactory,
            ILogger<CreateMeasurementSubsetAction> logger,
            IErrorDialogWindowService errorDialogWindowService,
            IProjectItemGraphConfigServiceFactory graphConfigServiceFactory)
            : base(projectContext, selectedProjectItemService, projectItemHandleService, logger)
        {
            _userDefineMeasurementSubsetPrompt = userDefineMeasurementSubsetPrompt;
            _loadingPrompt = loadingPrompt;
            _projectItemGraphConfigFactory = projectItemGraphConfigFactory;
            _logger = logger;
            _errorDialogWindowService = errorDialogWindowService;
            _graphConfigServiceFactory = graphConfigServiceFactory;
        }

        protected override async Task ActOnProjectItemAsync(IUnitOfWork uow, IProjectItem projectItem, ProjectItemHandle projectItemHandle)
        {
            MeasurementSubset? measurementSubset = null;
            // The as cast yields null for any other item type, so the null-forgiving dereference
            // below depends on CanExecute having admitted only CalibratedMeasurement.
            CalibratedMeasurement? selectedCalibratedMeasurement = projectItem as CalibratedMeasurement;

            try
            {
                _logger.LogInformation("Prompting user to define Measurement Subset configuration...");
                // The prompt is called with an empty collection literal and null; a null result is
                // how a cancel comes back.
                var userConfiguration = await _userDefineMeasurementSubsetPrompt.PromptUserAsync([], null);

                if (userConfiguration == null)
                {
                    _logger.LogInformation("User cancelled the Measurement Subset creation.");
                    return;
                }

                await _loadingPrompt.ShowLoadingPromptDialog("Creating Measurement Subset...");
                measurementSubset = selectedCalibratedMeasurement!.CreateSubset(
                    userConfiguration.SelectedPredicateClauses.ToList(), userConfiguration.SubsetName);

                // The creation event is attached before the repository add and the commit, so the
                // subset already carries it when Commit runs.
                measurementSubset.AddDomainEvent(new ProjectItemCreatedEvent(measurementSubset));

                uow.MeasurementSubsetRepository.Add(measurementSubset);
                // The commit happens before the graph config is made, so a failure in graph setup
                // leaves the committed subset in place without its config.
                uow.Commit();

                // Initialise MeasurementSubset with default graph config
                using var service = _graphConfigServiceFactory.CreateGraphConfigService();
                // The using declaration above disposes the graph config service when the try block
                // ends, after the new config has been added.
                ProjectItemGraphConfig graphConfig = _projectItemGraphConfigFactory.Create(measurementSubset);
                service.AddNewGraphConfig(graphConfig);
            }
            catch (Exception ex)
            {
                // The error dialog is awaited before logging, so the log entry is written only
                // once the dialog call completes.
                await _errorDialogWindowService.OpenDialogWindowAsync("Error Creating Measurement Subset", ex);
                _logger.LogError(ex, "Error creating measurement subset.");
            }
            finally
            {
                // This also runs on the cancel path, where the loading dialog was never shown.
                _loadingPrompt.CloseLoadingPromptDialog();
            }
        }

        protected override bool CanExecute(IProjectItem projectItem)
        {
            // This type test is the only guard the cast in ActOnProjectItemAsync has.
            return projectItem is CalibratedMeasurement;
        }
    }
}
