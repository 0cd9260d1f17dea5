/*
 * Tracks the validation state of a user-defined calibration configuration: a nullable validity
 * flag, an in-progress flag, and child result sets for data-quality and form checks. The
 * constructor subscribes to the config's ConfigurationChanged event, so any config change clears
 * all of this state and raises StatusChanged. ResultsUpdated events from either child are
 * re-raised as this object's ResultsUpdated, with this object as sender. Readers using
 * ICalibrationConfigurationValidityResultsGetter see the children only through their getter
 * interfaces.
 */
using WellaRia.Entities.Measurements.Validation;

namespace WellaRia.Entities.Measurements.Calibration.Validation;

public class CalibrationConfigurationValidityResults : ICalibrationConfigurationValidityResultsGetter
{
    private bool _testInProgress = false;
    /// <summary>
    /// null means not yet tested, or cleared since the last config change or Reset; true or false
    /// is assigned through IsValid.
    /// </summary>
    private bool? _isValid;

    public event EventHandler ResultsUpdated;
    public event EventHandler StatusChanged;

    public DataQualityCheckResults DataQualityCheckResults { get; private set; }
    public FormValidityResults FormValidityResults { get; private set; }

    /// <summary>
    /// Explicit interface members expose the concrete children through their read-only getter
    /// interfaces.
    /// </summary>
    IDataQualityCheckResultsGetter ICalibrationConfigurationValidityResultsGetter.DataQualityCheckResults => DataQualityCheckResults;
    IFormValidityResultsGetter ICalibrationConfigurationValidityResultsGetter.FormValidityResults => FormValidityResults;

    private void _dataQualityCheckResultsUpdatedEventHandler(object sender, EventArgs args)
    {
        ResultsUpdated?.Invoke(this, EventArgs.Empty);
    }

    private void _formValidityResultsUpdatedEventHandler(object sender, EventArgs args)
    {
        ResultsUpdated?.Invoke(this, EventArgs.Empty);
    }

    private void _configChangedEventHandler(object sender, EventArgs args)
    {
        // Clears the flags and children, then raises StatusChanged itself, because Reset writes
        // fields directly and raises nothing.
        _isValid = null;
        _testInProgress = false;
        Reset();
        StatusChanged?.Invoke(this, EventArgs.Empty);
    }

    public CalibrationConfigurationValidityResults(IUserDefinedCalibrationConfig userDefinedCalibrationConfig)
    {
        userDefinedCalibrationConfig.ConfigurationChanged += _configChangedEventHandler;
        _isValid = null;
        DataQualityCheckResults = new();
        FormValidityResults = new();
        DataQualityCheckResults.ResultsUpdated += _dataQualityCheckResultsUpdatedEventHandler;
        FormValidityResults.ResultsUpdated += _formValidityResultsUpdatedEventHandler;
    }

    /// <summary>
    /// Writes the backing fields directly rather than going through the setters, so it raises no
    /// StatusChanged; callers needing that notification must raise it themselves.
    /// </summary>
    public void Reset()
    {
        _isValid = null;
        _testInProgress = false;
        DataQualityCheckResults.Reset();
        FormValidityResults.Reset();
    }

    public bool? IsValid
    {
        get
        {
            return _isValid;
        }
        // Raises StatusChanged on every assignment, even when the new value equals the old one.
        set
        {
            _isValid = value;
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public bool TestInProgress
    {
        get
        {
            return _testInProgress;
        }
        set
        {
            _testInProgress = value;
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
