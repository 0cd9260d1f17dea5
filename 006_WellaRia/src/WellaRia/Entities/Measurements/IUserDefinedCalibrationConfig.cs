using System.Collections.Generic;
using WellaRia.ValueObjects;

namespace WellaRia.Entities.Measurements;

/// <summary>
/// The user's calibration set-up: the selected sample and calibration items, the calibration type and its figures.
/// </summary>
public interface IUserDefinedCalibrationConfig : ISelectionConfiguration
{
    string DeviceType { get; }
    CalibrationType CalibrationType { get; set; }
    ElectrolyteType Electrolyte { get; set; }
    string CalibratedMeasurementName { get; set; }
    double? NanoporeZeta_mV { get; set; }
    double? CalibrationParticleZetaMean_mV { get; set; }
    IReadOnlyList<ProjectItemHandle> CalibrationHandles { get; }
    IReadOnlyList<ProjectItemHandle> SampleHandles { get; }
    ProjectItemHandle? CalibrationMeasurementHandle { get; }
    /// <summary>
    /// Tell whether NanoporeZeta_mV and CalibrationParticleZetaMean_mV must be supplied. Both are
    /// nullable so they can stay empty when not required.
    /// </summary>
    bool NanoporeZetaRequired();
    bool CalibrationParticleZetaRequired();
}
