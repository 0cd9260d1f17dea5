/*
 * Builds the view models behind the application's dialog windows. Each Create method takes the
 * prompt object that the dialog closes through and the data the dialog shows or edits. It passes
 * them to the view model's constructor together with the single button factory injected here, so
 * every dialog gets its buttons from the same source. Most methods only forward their arguments.
 * The calibrated-measurement, recording-editing and project-upgrade methods assemble extra parts
 * first. Between calls the factory keeps no state beyond its two injected factories.
 */
using System.Collections.Generic;
using System.Linq;
using Application.Services.Actions.UserInputPrompts;
using GUI.Services.PredicateClauses;
using GUI.Services.Tabs;
using GUI.Services.UserInputPrompts;
using GUI.ViewModels.ProjectItems;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.Entities.Recordings;
using WellaRia.Entities.SelectionCriteria;
using WellaRia.ValueObjects;

namespace GUI.ViewModels.DialogWindows;

public class DialogWindowViewModelFactory : IDialogWindowViewModelFactory
{
    /// <summary>
    /// Every Create method uses this instance: most hand it to the view model, which builds its own
    /// buttons from it, and the rest build buttons here with it.
    /// </summary>
    private readonly IButtonViewModelFactory _buttonViewModelFactory;
    /// <summary>
    /// Only the calibrated-measurement method uses this factory, to build the hard-condition and
    /// soft-condition failure indicators.
    /// </summary>
    private readonly IFailedConditionsIndicatorViewModelFactory _failedCriteriaIndicatorViewModelFactory;

    public DialogWindowViewModelFactory(
        IButtonViewModelFactory buttonViewModelFactory,
        IFailedConditionsIndicatorViewModelFactory failedConditionsIndicatorViewModelFactory)
    {
        _buttonViewModelFactory = buttonViewModelFactory;
        _failedCriteriaIndicatorViewModelFactory = failedConditionsIndicatorViewModelFactory;
    }

    /// <summary>
    /// Forwards the property list that predicate clauses can refer to, the clause view model
    /// factory and the subset configuration the dialog edits.
    /// </summary>
    public ISetCalibratedMeasurementSubsetDialogWindowViewModel CreateSubsetDialogWindowViewModel(
        List<PredicateProperty> projectItemProperties,
        IDialogWindowPrompt dialogWindowPrompt,
        IPredicateClauseViewModelFactory predicateClauseViewModelFactory,
        UserDefinedMeasurementSubsetConfiguration windowConfig)
    {
        return new SetCalibratedMeasurementSubsetDialogWindowViewModel(projectItemProperties,
            _buttonViewModelFactory, dialogWindowPrompt,
            predicateClauseViewModelFactory, windowConfig);
    }

    /// <summary>
    /// Has the same shape as the subset method. Only the view model type and the configuration type
    /// differ.
    /// </summary>
    public ISetFilterDialogWindowViewModel CreateFilterDialogWindowViewModel(
        List<PredicateProperty> projectItemProperties,
        IDialogWindowPrompt dialogWindowPrompt,
        IPredicateClauseViewModelFactory predicateClauseViewModelFactory, IUserDefinedFilterConfiguration filterConfig)
    {
        return new SetFilterDialogWindowViewModel(projectItemProperties, _buttonViewModelFactory, dialogWindowPrompt,
            predicateClauseViewModelFactory, filterConfig);
    }

    /// <summary>
    /// Builds the calibration dialog from separate parts. One validity-results instance goes to
    /// both indicators, the confirm button, the check button and the view model itself, so all of
    /// them read the same check outcome. Only the check button also gets the calibration config,
    /// which it needs to run the check against the current selection.
    /// </summary>
    public ICreateCalibratedMeasurementDialogWindowViewModel CreateCalibratedMeasurementDialogWindowViewModel(
        ICalibratedMeasurementSelectionViewModel selectionViewModel, UserDefinedCalibrationConfig calibrationConfig,
        IDialogWindowPrompt dialogWindowPrompt, CalibrationConfigurationValidityResults calibrationValidityCheckResults)
    {
        // Create the failed conditions indicator view models using the factory
        var failedHardConditionGroupPairIndicatorViewModel =
            _failedCriteriaIndicatorViewModelFactory.CreateFailedHardConditionGroupPairIndicatorViewModel(
                calibrationValidityCheckResults);
        // The soft-condition indicator is built from the same results as the hard one; only the
        // factory method differs.
        var failedSoftConditionGroupPairIndicatorViewModel =
            _failedCriteriaIndicatorViewModelFactory.CreateFailedSoftConditionGroupPairIndicatorViewModel(
                calibrationValidityCheckResults);

        // The confirm button receives both the validity results and the prompt. The cancel button
        // needs only the prompt.
        var confirmButtonViewModel =
            _buttonViewModelFactory.CreateCalibrateMeasurementConfirmButton(calibrationValidityCheckResults,
                dialogWindowPrompt);
        var cancelButtonViewModel = _buttonViewModelFactory.CreateDialogWindowCancelButton(dialogWindowPrompt);
        var checkCriteriaButtonViewModel =
            _buttonViewModelFactory.CreatePerformDataQualityCheckButton(calibrationConfig, calibrationValidityCheckResults);
        return new CreateCalibratedMeasurementDialogWindowViewModel(confirmButtonViewModel, cancelButtonViewModel,
            checkCriteriaButtonViewModel, selectionViewModel, failedHardConditionGroupPairIndicatorViewModel,
            failedSoftConditionGroupPairIndicatorViewModel, calibrationConfig, calibrationValidityCheckResults);
    }

    /// <summary>
    /// Offers every ElectrolyteType value by default. When the device type is exactly "NPS", the
    /// list is narrowed to Custom and PBS_137mM.
    /// </summary>
    public IEditRecordingDialogWindowViewModel CreateRecordingEditingDialogWindowViewModel(
        UserEditExistingRecordingPrompt dialogWindowPrompt,
        IRecordingConfiguration recordingConfiguration)
    {
        var electrolyteTypes = System.Enum.GetValues<ElectrolyteType>().ToList();   

        // The string == here is ordinal and case-sensitive, so a device type of "nps" still gets
        // the full enum list.
        if (recordingConfiguration.DeviceType == "NPS")
            electrolyteTypes = new List<ElectrolyteType> { ElectrolyteType.Custom, ElectrolyteType.PBS_137mM };

        return new EditRecordingDialogWindowViewModel(electrolyteTypes, _buttonViewModelFactory,
            recordingConfiguration, dialogWindowPrompt);
    }

    /// <summary>
    /// Forwards the last-saved time unchanged, for the view model to show.
    /// </summary>
    public IUnsavedChangesPromptWindowViewModel CreateUnsavedChangedPromptWindowViewModel(
        UserUnsavedChangesPrompt dialogWindowPrompt,
        DateTime lastSavedTime)
    {
        return new UnsavedChangesPromptWindowViewModel(_buttonViewModelFactory,
            dialogWindowPrompt, lastSavedTime);
    }

    public IRecoverLastProjectDialogWindowViewModel CreateRecoveredProjectDialogWindowViewModel(
        RecoverLastProjectPrompt dialogWindowPrompt, string recoveredProjectName)
    {
        // Forwards the recovered project's name unchanged, for the view model to show.
        return new RecoverLastProjectDialogWindowViewModel(_buttonViewModelFactory,
            dialogWindowPrompt, recoveredProjectName);
    }


    public IEditNameDialogWindowViewModel CreateEditNameDialogWindowViewModel(IDialogWindowPrompt dialogWindowPrompt,
        UserDefinedRenamingConfiguration windowConfig, string itemToRename)
    {
        // The same configuration object is passed to the view model, which holds the edited name
        // and its validation state.
        return new EditNameDialogWindowViewModel(_buttonViewModelFactory, dialogWindowPrompt, windowConfig,
            itemToRename);
    }

    /// <summary>
    /// Single-item form. projectItemHandle defaults to null when the caller has no handle to pass.
    /// </summary>
    public IConfirmDeleteProjectItemDialogWindowViewModel CreateDeleteProjectItemDialogWindowViewModel(
        string projectItemName, UserDeleteProjectItemPrompt dialogWindowPrompt,
        IUserConfirmDeleteProjectItemConfiguration config, ProjectItemHandle? projectItemHandle = null)
    {
        return new ConfirmDeleteProjectItemDialogWindowViewModel(projectItemName, _buttonViewModelFactory,
            dialogWindowPrompt,
            config, projectItemHandle);
    }

    /// <summary>
    /// Multi-item form of the same view model. It takes one description per item and the count of
    /// skipped items, and calls the other constructor overload.
    /// </summary>
    public IConfirmDeleteProjectItemDialogWindowViewModel CreateDeleteProjectItemsDialogWindowViewModel(
        IReadOnlyList<string> itemDescriptions,
        int skippedCount,
        UserDeleteProjectItemPrompt dialogWindowPrompt,
        IUserConfirmDeleteProjectItemConfiguration config)
    {
        return new ConfirmDeleteProjectItemDialogWindowViewModel(itemDescriptions, skippedCount,
            _buttonViewModelFactory, dialogWindowPrompt,
            config);
    }

    /// <summary>
    /// Builds the buttons here rather than in the view model. The Acknowledge command closes the
    /// prompt with false, and the cancel button comes from the standard cancel factory method.
    /// </summary>
    public IAcknowledgeProjectUpgradeViewModel CreateAcknowledgeProjectUpgradeDialogWindowViewModel(
        UserAcknowledgeProjectUpgradePrompt acknowledgeUpgradePrompt, IEnumerable<string> projectUpgradeInfoMessages)
    {
        var acknowledgeUpgradeCommand = ReactiveUI.ReactiveCommand.Create(() => acknowledgeUpgradePrompt.Close(false));
        var confirmButtonViewModel =
            _buttonViewModelFactory.CreateTextButton(acknowledgeUpgradeCommand, "Acknowledge");
        var cancelButtonViewModel = _buttonViewModelFactory.CreateDialogWindowCancelButton(acknowledgeUpgradePrompt);
        return new AcknowledgeProjectUpgradeViewModel(projectUpgradeInfoMessages,
            confirmButtonViewModel, cancelButtonViewModel);
    }
    
    public IConvertArchiveDialogWindowViewModel CreateConvertArchiveDialogWindowViewModel(
        IDialogWindowPrompt dialogWindowPrompt, string archiveFileName, bool offerToApplyToRemainingArchives)
    {
        return new ConvertArchiveDialogWindowViewModel(_buttonViewModelFactory, dialogWindowPrompt, archiveFileName, offerToApplyToRemainingArchives);
    }

    /// <summary>
    /// Returns the concrete class, so callers can read DeleteChosen directly once the prompt has
    /// closed.
    /// </summary>
    public KeepCancelledImportDialogWindowViewModel CreateKeepCancelledImportDialogWindowViewModel(
        IDialogWindowPrompt dialogWindowPrompt, int importedRecordingCount)
    {
        return new KeepCancelledImportDialogWindowViewModel(_buttonViewModelFactory, dialogWindowPrompt,
            importedRecordingCount);
    }

    /// <summary>
    /// Returns the concrete class, so callers can read Choice directly once the prompt has closed.
    /// </summary>
    public ImportPlotDialogWindowViewModel CreateImportPlotDialogWindowViewModel(
        IDialogWindowPrompt dialogWindowPrompt, string plotName)
    {
        return new ImportPlotDialogWindowViewModel(_buttonViewModelFactory, dialogWindowPrompt, plotName);
    }

    public ISelectProjectDialogWindowViewModel CreateSelectProjectDialogWindowViewModel(
        ISelectProjectDialogWindowPrompt dialogWindowPrompt, IEnumerable<string> projectFilePaths)
    {
        // The path list comes first in this constructor, ahead of the button factory, unlike most
        // of the other dialogs.
        return new SelectProjectDialogWindowViewModel(projectFilePaths, _buttonViewModelFactory, dialogWindowPrompt);
    }

    public ISelectArchivesToImportDialogWindowViewModel CreateSelectArchivesToImportDialogWindowViewModel(
        ISelectArchivesToImportDialogWindowPrompt dialogWindowPrompt, IEnumerable<string> archiveFilePaths)
    {
        // Same argument order as the project selector: the paths come first, then the button
        // factory and the prompt.
        return new SelectArchivesToImportDialogWindowViewModel(archiveFilePaths, _buttonViewModelFactory,
            dialogWindowPrompt);
    }
}
