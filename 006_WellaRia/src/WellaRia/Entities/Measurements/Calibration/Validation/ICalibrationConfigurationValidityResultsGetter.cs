using WellaRia.Entities.Measurements.Validation;

namespace WellaRia.Entities.Measurements.Calibration.Validation;

/// <summary>
/// The results of checking a calibration configuration (form validation and data-quality check), as the GUI reads them.
/// </summary>
public interface ICalibrationConfigurationValidityResultsGetter
{
    IDataQualityCheckResultsGetter DataQualityCheckResults { get; }
    IFormValidityResultsGetter FormValidityResults { get; }
    bool? IsValid { get; }
    bool TestInProgress { get; set; }
    event EventHandler ResultsUpdated;
    event EventHandler StatusChanged;
}
