/*
 * Editable recording settings: investigation, name, nanopore, type, dilution, electrolyte and
 * calibration particle values, plus a fixed device type. Every settable property stores its value
 * and then raises ConfigurationChanged, so a listener can re-run ConfigurationIsValid after each
 * edit. Validity depends on the recording type and the electrolyte type. Calibration values are
 * required only for calibration recordings, and a custom electrolyte name is required only when
 * the Custom type is chosen.
 */
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Measurements;

namespace WellaRia.Entities.Recordings;

public class RecordingConfiguration : IRecordingConfiguration, IUserDefinedConfiguration
{
    public RecordingConfiguration(string investigationId, string recordingName, string nanoporeId,
        RecordingType recordingType, double? dilutionFactor, ElectrolyteType electrolyteType, string? customElectrolyteName, double? calibrationParticleSize,
        double? calibrationParticleConcentration_pPerMl, string deviceType)
    {
        // Fields are written directly, so construction raises no ConfigurationChanged.
        _investigationId = investigationId;
        _name = recordingName;
        _nanoporeId = nanoporeId;
        _recordingType = recordingType;
        _dilutionFactor = dilutionFactor;
        _electrolyteType = electrolyteType;
        _customElectrolyteName = customElectrolyteName;
        _calibrationParticleSize = calibrationParticleSize;
        _calibrationParticleConcentration_pPerMl = calibrationParticleConcentration_pPerMl;
        _deviceType = deviceType;
    }

    /// <summary>
    /// Set only through the constructor and raises no event.
    /// </summary>
    public string DeviceType => _deviceType;

    public string InvestigationId
    {
        get => _investigationId;
        set
        {
            _investigationId = value;
            // Fires on every assignment, including one that repeats the current value; the other
            // setters behave the same way.
            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public string NanoporeId
    {
        get => _nanoporeId;
        set
        {
            _nanoporeId = value;
            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public RecordingType RecordingType
    {
        get => _recordingType;
        set
        {
            _recordingType = value;
            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public double? DilutionFactor
    {
        get => _dilutionFactor;
        set
        {
            _dilutionFactor = value;
            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public ElectrolyteType ElectrolyteType
    {
        get => _electrolyteType;
        set
        {
            _electrolyteType = value;
            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public string? CustomElectrolyteName
    {
        get => _customElectrolyteName;
        set
        {
            _customElectrolyteName = value;
            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public double? CalibrationParticleSize_nm
    {
        get => _calibrationParticleSize;
        set
        {
            _calibrationParticleSize = value;
            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public double? CalibrationParticleConcentration_pPerMl
    {
        get => _calibrationParticleConcentration_pPerMl;
        set
        {
            _calibrationParticleConcentration_pPerMl = value;
            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public event EventHandler? ConfigurationChanged;

    public bool ConfigurationIsValid()
    {
        // The investigation id, name and nanopore id must each contain a non-whitespace character.
        // Null, "" and "  " all fail.
        var idNotEmpty = !(string.IsNullOrWhiteSpace(InvestigationId) || string.IsNullOrWhiteSpace(Name) ||
                           string.IsNullOrWhiteSpace(NanoporeId));

        // A non-Custom electrolyte passes whatever CustomElectrolyteName holds.
        var electrolyteDetailsAreValid = ElectrolyteType != ElectrolyteType.Custom ||
                                         !string.IsNullOrWhiteSpace(CustomElectrolyteName);

        // For a recording type other than Calibration, size and concentration may be null. For
        // Calibration both need values, so a Calibration config with size 100 and a null
        // concentration fails.
        var calibrationParticleSizeIsValid = RecordingType != RecordingType.Calibration ||
                                             CalibrationParticleSize_nm.HasValue;

        var calibrationConcentrationIsValid = RecordingType != RecordingType.Calibration ||
                                              CalibrationParticleConcentration_pPerMl.HasValue;

        // A dilution factor is required for every recording type. Only its presence is checked, so
        // 0 or a negative value passes.
        var dilutionFactorIsValid = DilutionFactor is not null && DilutionFactor.HasValue;
        
        // All five checks must hold; none of them has side effects, so their order does not
        // matter.
        return electrolyteDetailsAreValid && calibrationParticleSizeIsValid && calibrationConcentrationIsValid && idNotEmpty && dilutionFactorIsValid;
    }

    private string _investigationId;
    private string _name;
    private string _nanoporeId;
    private RecordingType _recordingType;
    private double? _dilutionFactor;
    private ElectrolyteType _electrolyteType;
    private string? _customElectrolyteName;
    private double? _calibrationParticleSize;
    private double? _calibrationParticleConcentration_pPerMl;
    private string _deviceType;
}
