/*
 * Lets the user edit a selected measurement subset's filter clauses and name. The current clauses
 * and name fill the prompt. A valid result is applied to the subset and committed through the unit
 * of work the base action supplies, and then MeasurementSubsetFilterUpdated is raised with the
 * item's handle. A cancel leaves the subset untouched, while an invalid configuration or any other
 * error is shown in an error dialog, logged and rethrown.
 */
using Application.Services.Actions.UserInputPrompts;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.SelectionCriteria;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectItemActions
{
    public class UpdateMeasurementSubsetFilterAction : ProjectItemAction
    {
        #region Private Members

        private readonly IUserDefineMeasurementSubsetPrompt _userDefineMeasurementSubsetPrompt;
        private readonly ILoadingPromptDialogWindowService _loadingPrompt;
        private readonly IErrorDialogWindowService _errorDialog;
        private readonly ILogger<UpdateMeasurementSubsetFilterAction> _logger;

        #endregion

        #region Public Events

        /// <summary>
        /// Raised only after a successful commit and carries the handle of the updated subset; it
        /// is not raised after a cancel or an error.
        /// </summary>
        public event EventHandler<ProjectItemHandle>? MeasurementSubsetFilterUpdated;

        #endregion


        #region Constructor

        public UpdateMeasurementSubsetFilterAction(IdsInfrastructure.Services.ProjectItems.ISelectedProjectItemService selectedProjectItemService,
            IProjectItemHandleService projectItemHandleService, IUserDefineMeasurementSubsetPrompt userDefineMeasurementSubsetPrompt,
            IProjectContext projectContext, ILoadingPromptDialogWindowService loadingPrompt,
            IErrorDialogWindowService errorDialog, ILogger<UpdateMeasurementSubsetFilterAction> logger)
            : base(projectContext, selectedProjectItemService, projectItemHandleService, logger)
        {
            _userDefineMeasurementSubsetPrompt = userDefineMeasurementSubsetPrompt;
            _loadingPrompt = loadingPrompt;
            _errorDialog = errorDialog;
            _logger = logger;
        }

        #endregion

        protected override async Task ActOnProjectItemAsync(WellaRia.Services.Repositories.IUnitOfWork uow,
            WellaRia.Entities.IProjectItem projectItem, ProjectItemHandle projectItemHandle)
        {
            try
            {
                // The as-cast gives null for any other item type, and the ! on the next line would
                // then let it throw NullReferenceException into the catch; CanExecute accepts only
                // MeasurementSubset items.
                var measurementSubset = projectItem as MeasurementSubset;
                // ToList takes a snapshot of the current clauses as a new list, which is handed to
                // the prompt together with the current name.
                var userDefinedClauses = measurementSubset!.UserDefinedClauses.ToList();
                var measurementSubsetName = measurementSubset.MeasurementSubsetName;

                _logger.LogInformation("Prompting user to define Measurement Subset configuration...");

                var subsetConfiguration = await _userDefineMeasurementSubsetPrompt.PromptUserAsync(userDefinedClauses, measurementSubsetName);

                await _loadingPrompt.ShowLoadingPromptDialog("Setting Measurement Subset Filter...");

                // A null result means the user cancelled; the finally block still closes the
                // loading dialog shown above.
                if (subsetConfiguration == null)
                {
                    _logger.LogInformation("User cancelled the Measurement Subset Filter update.");
                    return;
                }

                // An invalid configuration becomes an ArgumentException, so it follows the same
                // error dialog, log and rethrow path as any other failure.
                if (!subsetConfiguration.ConfigurationIsValid())
                {
                    throw new ArgumentException("Invalid filter configuration.");
                }

                measurementSubset.Update(subsetConfiguration.SelectedPredicateClauses.ToList(),
                    subsetConfiguration.SubsetName);
                // This method commits the unit of work it was handed and does not create one of
                // its own.
                uow.Commit();

                _logger.LogInformation("Measurement Subset Filter updated.");

                MeasurementSubsetFilterUpdated?.Invoke(this, projectItemHandle);
            }
            catch (Exception e)
            {
                // The error dialog is opened before the exception is logged, and throw; then
                // rethrows it to the caller with its original stack trace.
                await _errorDialog.OpenDialogWindowAsync("Error Updating Measurement Subset Filter", e);
                _logger.LogError(e, "Error updating measurement subset filter.");
                throw;
            }
            finally
            {
                _loadingPrompt.CloseLoadingPromptDialog();
            }
        }

        /// <summary>
        /// Accepts only MeasurementSubset items, which matches the as-cast in
        /// ActOnProjectItemAsync.
        /// </summary>
        protected override bool CanExecute(WellaRia.Entities.IProjectItem projectItem)
        {
            return projectItem is MeasurementSubset;
        }
    }
}
