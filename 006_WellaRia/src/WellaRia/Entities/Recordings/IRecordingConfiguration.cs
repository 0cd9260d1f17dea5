/*
 * Lists the recording's editable fields, all settable except DeviceType. The dilution factor, the
 * custom electrolyte name and the calibration particle size and concentration are nullable.
 */
using WellaRia.Entities.Measurements;

namespace WellaRia.Entities.Recordings;

/// <summary>
/// The editable details of a recording (Edit Recording dialog).
/// </summary>
public interface IRecordingConfiguration : IUserDefinedConfiguration
{
    string DeviceType { get; }
    string InvestigationId { get; set; }
    string Name { get; set; }
    string NanoporeId { get; set; }
    RecordingType RecordingType { get; set; }
    double? DilutionFactor { get; set; }
    ElectrolyteType ElectrolyteType { get; set; }
    string? CustomElectrolyteName { get; set; }
    double? CalibrationParticleSize_nm { get; set; }
    double? CalibrationParticleConcentration_pPerMl { get; set; }
}
