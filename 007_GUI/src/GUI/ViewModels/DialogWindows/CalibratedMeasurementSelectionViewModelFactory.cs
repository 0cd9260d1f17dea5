/*
 * Builds the selection view model for the calibrated-measurement dialog from the candidate
 * recordings and measurements. Each measurement is wrapped one at a time by the multi-select item
 * factory, while each recording collection is passed to it as a whole list; every item shares the
 * same calibration config and validity results. Four failed-condition indicators are made from
 * those same validity results: hard and soft, for calibration recordings and for sample
 * recordings. Everything then goes into a single CalibratedMeasurementSelectionViewModel.
 */
using System.Collections.Generic;
using System.Linq;
using GUI.Services.ProjectItemVmFactories;
using GUI.ViewModels.ProjectItems;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.Entities.Recordings;

namespace GUI.ViewModels.DialogWindows;

public class CalibratedMeasurementSelectionViewModelFactory(
    IMultiSelectProjectItemViewModelFactory multiSelectProjectItemViewModelFactory,
    IFailedConditionsIndicatorViewModelFactory failedConditionsIndicatorViewModelFactory)
    : ICalibratedMeasurementSelectionViewModelFactory
{
    private readonly IMultiSelectProjectItemViewModelFactory _multiSelectProjectItemViewModelFactory =
        multiSelectProjectItemViewModelFactory;

    private readonly IFailedConditionsIndicatorViewModelFactory _failedConditionsIndicatorViewModelFactory =
        failedConditionsIndicatorViewModelFactory;

    public ICalibratedMeasurementSelectionViewModel CreateCalibratedMeasurementSelectionViewModel(
        IEnumerable<Recording> availableSampleRecordings,
        IEnumerable<Recording> availableCalibrationRecordings,
        IEnumerable<Measurement> availableSizeAndConcentrationCalibrationMeasurements,
        IEnumerable<Measurement> availableSizeAndZetaCalibrationMeasurements,
        UserDefinedCalibrationConfig calibrationConfig,
        ICalibrationConfigurationValidityResultsGetter validityResults)
    {
        // Select is lazy, so ToList is what creates the item view models, here and once,
        // enumerating the input a single time. The generic argument types the list as the
        // interface the selection view model takes. An empty input gives an empty list.
        var availableSizeAndConcentrationCalibrationMeasurementsViewModels =
            availableSizeAndConcentrationCalibrationMeasurements
                .Select(m =>
                    _multiSelectProjectItemViewModelFactory.CreateMultiSelectProjectItemViewModelFromMeasurement(m,
                        calibrationConfig, validityResults))
                .ToList<IMultiSelectProjectItemViewModel>();

        var availableSizeAndZetaCalibrationMeasurementsViewModels =
            availableSizeAndZetaCalibrationMeasurements
                .Select(m =>
                    _multiSelectProjectItemViewModelFactory.CreateMultiSelectProjectItemViewModelFromMeasurement(m,
                        calibrationConfig, validityResults))
                .ToList<IMultiSelectProjectItemViewModel>();

        // The recording inputs are copied to lists because the factory takes lists. Its result is
        // materialized with ToList so the dialog holds a concrete list rather than whatever
        // sequence the factory returns. Both recording calls pass true for the factory's last
        // flag.
        var availableSampleRecordingsViewModels =
            _multiSelectProjectItemViewModelFactory.CreateMultiSelectProjectItemViewModelsFromRecordings(
                availableSampleRecordings.ToList(), calibrationConfig, validityResults, true).ToList();

        var availableCalibrationRecordingsViewModels = _multiSelectProjectItemViewModelFactory
            .CreateMultiSelectProjectItemViewModelsFromRecordings(availableCalibrationRecordings.ToList(),
                calibrationConfig, validityResults, true).ToList();

        // The suffix 1 marks the indicators for calibration recordings and 2 those for sample
        // recordings; both pairs read the same validity results.
        var failedHardCondition1Indicator =
            _failedConditionsIndicatorViewModelFactory.CreateFailedHardConditionGroupIndicatorViewModel(
                validityResults, RecordingType.Calibration);

        var failedSoftCondition1Indicator =
            _failedConditionsIndicatorViewModelFactory.CreateFailedSoftConditionGroupIndicatorViewModel(
                validityResults, RecordingType.Calibration);

        var failedHardCondition2Indicator =
            _failedConditionsIndicatorViewModelFactory.CreateFailedHardConditionGroupIndicatorViewModel(
                validityResults, RecordingType.Sample);

        var failedSoftCondition2Indicator =
            _failedConditionsIndicatorViewModelFactory.CreateFailedSoftConditionGroupIndicatorViewModel(
                validityResults, RecordingType.Sample);

        // The argument order differs from this method's parameters. Calibration recordings come
        // before sample recordings, and the indicators go hard 1, hard 2, soft 1, soft 2, so keep
        // this order in step with the constructor when editing.
        return new CalibratedMeasurementSelectionViewModel(
            availableCalibrationRecordingsViewModels,
            availableSampleRecordingsViewModels,
            availableSizeAndConcentrationCalibrationMeasurementsViewModels,
            availableSizeAndZetaCalibrationMeasurementsViewModels,
            failedHardCondition1Indicator,
            failedHardCondition2Indicator,
            failedSoftCondition1Indicator,
            failedSoftCondition2Indicator,
            validityResults,
            calibrationConfig
        );
    }
}
