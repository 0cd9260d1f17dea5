/*
 * Central factory for the dialog view models the GUI opens. Each method takes the prompt for the
 * pending user question, together with the data the dialog shows, and returns a view model ready
 * for binding. Most methods return interfaces, but the cancelled-import and import-plot methods
 * return concrete classes.
 */
using System;
using System.Collections.Generic;
using GUI.Services.PredicateClauses;
using GUI.Services.Tabs;
using GUI.Services.UserInputPrompts;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.Entities.Recordings;
using WellaRia.Entities.SelectionCriteria;
using WellaRia.ValueObjects;

namespace GUI.ViewModels.DialogWindows
{
    public interface IDialogWindowViewModelFactory
    {
        /// <summary>
        /// The subset and filter dialogs take the same inputs: the properties a clause may test, a
        /// clause view model factory for building rows, and a saved configuration to start from.
        /// </summary>
        ISetCalibratedMeasurementSubsetDialogWindowViewModel CreateSubsetDialogWindowViewModel(
            List<PredicateProperty> projectItemProperties,
            IDialogWindowPrompt dialogWindowPrompt,
            IPredicateClauseViewModelFactory predicateClauseViewModelFactory,
			UserDefinedMeasurementSubsetConfiguration windowConfig);

		ISetFilterDialogWindowViewModel CreateFilterDialogWindowViewModel(
			List<PredicateProperty> projectItemProperties,
			IDialogWindowPrompt dialogWindowPrompt,
			IPredicateClauseViewModelFactory predicateClauseViewModelFactory,
			IUserDefinedFilterConfiguration windowConfig);

        /// <summary>
        /// Takes an already built selection view model, so the caller must create it first through
        /// its own factory, together with the check results already computed for the configuration.
        /// </summary>
        ICreateCalibratedMeasurementDialogWindowViewModel CreateCalibratedMeasurementDialogWindowViewModel(
			ICalibratedMeasurementSelectionViewModel selectionViewModel,
			UserDefinedCalibrationConfig calibrationConfig,
			IDialogWindowPrompt dialogWindowPrompt,
			CalibrationConfigurationValidityResults calibrationValidityCheckResults);

		IEditRecordingDialogWindowViewModel CreateRecordingEditingDialogWindowViewModel(
			UserEditExistingRecordingPrompt dialogWindowPrompt,
			IRecordingConfiguration recordingConfiguration);
		/// <summary>
		/// The last save time feeds the prompt's LastSavedAt text.
		/// </summary>
		IUnsavedChangesPromptWindowViewModel CreateUnsavedChangedPromptWindowViewModel(
			UserUnsavedChangesPrompt dialogWindowPrompt,
			DateTime lastSavedTime);

		IRecoverLastProjectDialogWindowViewModel CreateRecoveredProjectDialogWindowViewModel(
			RecoverLastProjectPrompt dialogWindowPrompt,
			string recoveredProjectName);

		/// <summary>
		/// Single-item form; the handle is optional and defaults to null.
		/// </summary>
		IConfirmDeleteProjectItemDialogWindowViewModel CreateDeleteProjectItemDialogWindowViewModel(string projectItemName,
            UserDeleteProjectItemPrompt dialogWindowPrompt,
            IUserConfirmDeleteProjectItemConfiguration config,
            ProjectItemHandle? projectItemHandle = null);

        /// <summary>
        /// Multi-item form that takes ready-made item descriptions and a count of skipped items
        /// instead of a single name.
        /// </summary>
        IConfirmDeleteProjectItemDialogWindowViewModel CreateDeleteProjectItemsDialogWindowViewModel(
            IReadOnlyList<string> itemDescriptions,
            int skippedCount,
            UserDeleteProjectItemPrompt dialogWindowPrompt,
            IUserConfirmDeleteProjectItemConfiguration config);

        IEditNameDialogWindowViewModel CreateEditNameDialogWindowViewModel(
            IDialogWindowPrompt dialogWindowPrompt,
            UserDefinedRenamingConfiguration windowConfig,
            string itemToRename);

        IAcknowledgeProjectUpgradeViewModel CreateAcknowledgeProjectUpgradeDialogWindowViewModel(
			UserAcknowledgeProjectUpgradePrompt acknowledgeUpgradePrompt,
			IEnumerable<string> projectUpgradeInfoMessages);
        
        /// <summary>
        /// The flag controls whether the dialog offers to apply the answer to the archives that
        /// remain.
        /// </summary>
        IConvertArchiveDialogWindowViewModel CreateConvertArchiveDialogWindowViewModel(
            IDialogWindowPrompt dialogWindowPrompt,
            string archiveFileName,
            bool offerToApplyToRemainingArchives);

        /// <summary>
        /// Returns the concrete class instead of an interface, as the import-plot method also does.
        /// </summary>
        KeepCancelledImportDialogWindowViewModel CreateKeepCancelledImportDialogWindowViewModel(
            IDialogWindowPrompt dialogWindowPrompt,
            int importedRecordingCount);

        ImportPlotDialogWindowViewModel CreateImportPlotDialogWindowViewModel(
            IDialogWindowPrompt dialogWindowPrompt,
            string plotName);

        /// <summary>
        /// This method and the next take plain file paths and return dialogs that present them as
        /// selection options.
        /// </summary>
        ISelectProjectDialogWindowViewModel CreateSelectProjectDialogWindowViewModel(
            ISelectProjectDialogWindowPrompt dialogWindowPrompt,
            IEnumerable<string> projectFilePaths);
        
        ISelectArchivesToImportDialogWindowViewModel CreateSelectArchivesToImportDialogWindowViewModel(
            ISelectArchivesToImportDialogWindowPrompt dialogWindowPrompt,
            IEnumerable<string> archiveFilePaths);
    }
}
