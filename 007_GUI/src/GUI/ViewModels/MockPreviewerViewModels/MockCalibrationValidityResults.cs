/*
 * Implements ICalibrationConfigurationValidityResultsGetter with no behaviour. UpdateResults and
 * ResetResuls return without storing anything. The two result getters and IsValid are never
 * assigned, so they read as null. TestInProgress is a plain auto-property, and neither event is
 * raised anywhere in the class.
 */
using System;
using WellaRia.Entities.Measurements.Calibration;
using WellaRia.Entities.Measurements.Validation;
using WellaRia.Entities.Measurements.Calibration.Validation;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockCalibrationValidityResults : ICalibrationConfigurationValidityResultsGetter
{
    public IDataQualityCheckResultsGetter DataQualityCheckResults { get; }
    public IFormValidityResultsGetter FormValidityResults { get; }
    public bool? IsValid { get; }
    public bool TestInProgress { get; set; }

    public event EventHandler? ResultsUpdated;
    public event EventHandler? StatusChanged;

    public void UpdateResults(DataQualityCheckResults dataQualityCheckResults, FormValidityResults formValidityResults) { }
    public void ResetResuls() { }
}
