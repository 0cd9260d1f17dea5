/*
 * Tracks the recordings or calibration measurement a user picks, plus name, calibration type,
 * electrolyte and zeta values. Each handle is resolved through the injected service, and the
 * resolved item decides which list the handle joins and which settings are copied from it. A
 * calibration measurement and calibration recordings exclude each other: whichever is picked
 * second replaces the first. The two zeta checks read this state to tell which zeta inputs are
 * still needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Recordings;
using WellaRia.Services.ProjectItem;
using WellaRia.ValueObjects;

namespace WellaRia.Entities.Measurements;

/// <summary>
/// Represents a user's selection of recordings to be analyzed,
/// and optionally a single calibration recording.
/// Raises ConfigurationChanged when the user makes a change.
/// </summary>
public class UserDefinedCalibrationConfig : IUserDefinedCalibrationConfig
{
    private IProjectItemHandleService _projectItemHandleService;
    /// <summary>
    /// Holds either calibration recording handles or exactly one calibration measurement handle,
    /// which is then also CalibrationMeasurementHandle.
    /// </summary>
    private List<ProjectItemHandle> _calibrationHandles;
    private List<ProjectItemHandle> _sampleHandles;
    private string _calibratedMeasurementName;
    private CalibrationType _calibrationType;
    private ElectrolyteType _electrolyte;
    private string _deviceType;
    private double? _nanoporeZeta_mV;
    private double? _calibrationParticleZetaMean_mV;

    public UserDefinedCalibrationConfig(IProjectItemHandleService projectItemHandleService)
    {
        _projectItemHandleService = projectItemHandleService;
        _calibrationHandles = new List<ProjectItemHandle>();
        _sampleHandles = new List<ProjectItemHandle>();
        _calibratedMeasurementName = "";
        // Defaults: size-and-concentration calibration, empty name and device type, no zeta
        // values; the electrolyte keeps its enum default.
        _calibrationType = CalibrationType.SizeAndConcentration;
        _deviceType = string.Empty;
    }

    public string DeviceType => _deviceType;

    public CalibrationType CalibrationType
    {
        get => _calibrationType;
        set
        {
            _calibrationType = value;
            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Example: Custom electrolyte, SizeAndZeta and no calibration measurement gives true;
    /// selecting a calibration measurement gives false, since selecting one copies its zeta values
    /// in.
    /// </summary>
    public bool NanoporeZetaRequired()
    {
        return _electrolyte == ElectrolyteType.Custom
               && _calibrationType == CalibrationType.SizeAndZeta
               && CalibrationMeasurementHandle == null;
    }

    /// <summary>
    /// Unlike the nanopore zeta, this is needed for SizeAndZeta whatever the electrolyte, unless a
    /// calibration measurement is selected.
    /// </summary>
    public bool CalibrationParticleZetaRequired()
    {
        return _calibrationType == CalibrationType.SizeAndZeta
               && CalibrationMeasurementHandle == null;
    }

    private void _clearCalibrationSelectionIfMeasurementSelected(Recording recording)
    {
        // Only calibration recordings displace a selected calibration measurement; sample
        // recordings leave it in place.
        if (CalibrationMeasurementHandle != null
            && recording.RecordingType == RecordingType.Calibration)
        {
            CalibrationMeasurementHandle = null;
            _calibrationHandles.Clear();
        }
    }

    private void _deselectAll()
    {
        // Electrolyte, zeta values, name and calibration type are left as they are.
        _calibrationHandles.Clear();
        _sampleHandles.Clear();
        CalibrationMeasurementHandle = null;
        _deviceType = String.Empty;
    }

    public ElectrolyteType Electrolyte
    {
        get { return _electrolyte; }

        set
        {
            _electrolyte = value;
            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public string CalibratedMeasurementName
    {
        get { return _calibratedMeasurementName; }

        set
        {
            var oldValue = _calibratedMeasurementName;
            _calibratedMeasurementName = value;
            // Fires only when the name crosses between empty and non-empty: "" to "A" fires, "A"
            // to "AB" does not, "AB" to "" fires. A null name counts as non-empty.
            if (oldValue == string.Empty && _calibratedMeasurementName != string.Empty ||
                oldValue != string.Empty && _calibratedMeasurementName == string.Empty)
                ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public double? NanoporeZeta_mV
    {
        get { return _nanoporeZeta_mV; }
        set
        {
            _nanoporeZeta_mV = value;
            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public double? CalibrationParticleZetaMean_mV
    {
        get { return _calibrationParticleZetaMean_mV; }
        set
        {
            _calibrationParticleZetaMean_mV = value;
            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }
    }


    public IReadOnlyList<ProjectItemHandle> CalibrationHandles => _calibrationHandles;

    public IReadOnlyList<ProjectItemHandle> SampleHandles => _sampleHandles;

    public ProjectItemHandle? CalibrationMeasurementHandle { get; private set; }

    public void DeselectAll()
    {
        _deselectAll();
        ConfigurationChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Internal state:
    /// If recording or calibration measurement, update _deviceType from the selected item.
    /// </summary>
    /// <exception cref="ArgumentException"></exception>
    public void AddHandleToSelection(ProjectItemHandle handle)
    {
        // What follows depends on the resolved type; an item that is neither a Recording nor a
        // Measurement changes nothing and raises no event.
        var projectItem = _projectItemHandleService.ResolveHandle(handle);

        switch (projectItem)
        {
            case Recording calibrationRecording:
                // Going through the Electrolyte property raises ConfigurationChanged, so this
                // case, like the calibration measurement case, raises the event twice.
                Electrolyte = calibrationRecording.ElectrolyteType;
                _deviceType = calibrationRecording.DeviceType;
                _clearCalibrationSelectionIfMeasurementSelected(calibrationRecording);
                // Contains keeps each handle at most once; a recording that is neither Calibration
                // nor Sample joins no list but still updates electrolyte and device type.
                if (calibrationRecording.RecordingType == RecordingType.Calibration &&
                    !_calibrationHandles.Contains(handle))
                    _calibrationHandles.Add(handle);
                if (calibrationRecording.RecordingType == RecordingType.Sample &&
                    !_sampleHandles.Contains(handle))
                    _sampleHandles.Add(handle);
                ConfigurationChanged?.Invoke(this, EventArgs.Empty);
                break;
            case Measurement calibrationMeasurement:
                switch (calibrationMeasurement.RecordingType)
                {
                    case RecordingType.Calibration:
                        Electrolyte = calibrationMeasurement.ElectrolyteType;
                        _deviceType = calibrationMeasurement.DeviceType;
                        _calibrationHandles.Clear();
                        CalibrationMeasurementHandle = handle;
                        _calibrationHandles.Add(handle);
                        // Written to the fields, not the properties, so they raise no separate
                        // event; the one at the end of this case covers them.
                        _nanoporeZeta_mV = calibrationMeasurement.NanoporeZeta_mV;
                        _calibrationParticleZetaMean_mV = calibrationMeasurement.CalibrationParticleZetaMean_mV;
                        break;
                    case RecordingType.Sample:
                        // Thrown before anything in this case has changed, so the selection stays
                        // as it was and no event is raised.
                        throw new ArgumentException("Sample measurements are not allowed to be selected");
                }

                ConfigurationChanged?.Invoke(this, EventArgs.Empty);
                break;
        }
    }

    public void RemoveHandleFromSelection(ProjectItemHandle handle)
    {
        if (_calibrationHandles.Contains(handle))
        {
            // Removing the selected calibration measurement also clears
            // CalibrationMeasurementHandle, so both zeta checks can become true again.
            if (CalibrationMeasurementHandle == handle)
                CalibrationMeasurementHandle = null;
            _calibrationHandles.Remove(handle);
            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }

        // A handle found in neither list leaves everything unchanged and raises no event.
        if (!_sampleHandles.Contains(handle)) return;

        _sampleHandles.Remove(handle);
        ConfigurationChanged?.Invoke(this, EventArgs.Empty);
    }

    public bool HandleIsInSelection(ProjectItemHandle handle)
    {
        return _calibrationHandles.Contains(handle) || _sampleHandles.Contains(handle);
    }

    public event EventHandler? ConfigurationChanged;
}
