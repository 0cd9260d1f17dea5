/*
 * Supplies a fixed recording configuration for design-time previews. Every field starts with a
 * sample value, the device type is constant and validation always succeeds. Nothing in this class
 * raises ConfigurationChanged, so a view bound to that event sees no change notifications.
 */
using System;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;

namespace GUI.ViewModels.MockPreviewerViewModels.DialogWindows;

public class MockUserDefinedRecordingConfig : IRecordingConfiguration, IUserDefinedConfiguration
{
    public RecordingType RecordingType { get; set; }
    /// <summary>
    /// The device type is a fixed expression-bodied value, so it cannot be set, unlike the other
    /// fields.
    /// </summary>
    public string DeviceType => "NPS";

    public event EventHandler? ConfigurationChanged;
    public bool ConfigurationIsValid() => true;
    public string InvestigationId { get; set; } = "Mock Investigation Id";
    public string Name { get; set; } = "Mock Name";
    public string NanoporeId { get; set; } = "Mock Nanopore Id";
    public double? DilutionFactor { get; set; } = 199;
    public ElectrolyteType ElectrolyteType { get; set; } = ElectrolyteType.Custom;
    public string CustomElectrolyteName { get; set; } = "Mock Electrolyte Name";
    public string CalibrationParticleType { get; set; } = "Mock Calibration Particle Type";
    public double? CalibrationParticleSize_nm { get; set; } = 100;
    public double? CalibrationParticleConcentration_pPerMl { get; set; } = 100;
}
