/*
 * Carries the settings gathered for creating a measurement, together with the handles of the
 * recordings selected for it, as read-only values. Every value is fixed by the constructor; there
 * are no setters or methods.
 */
using System.Collections.Generic;
using WellaRia.DomainEvents.Recordings;
using WellaRia.ValueObjects;

namespace WellaRia.Entities.Measurements;

public class MeasurementConfig
{
    /// <summary>
    /// Raw concentration and both zeta values are optional and default to null when a caller omits
    /// them, which is why they come after the required arguments.
    /// </summary>
    public MeasurementConfig(IReadOnlyList<ProjectItemHandle> selectedRecordings,
        RecordingType recordingType,
        CalibrationType calibrationType,
        string measurementName,
        ElectrolyteType electrolyte,
        string? electrolyteName,
        double dilutionFactor,
        string nanoporeId,
        string deviceType,
        uint sampleFrequency_Hz,
        float stretch_mm,
        double? rawConcentration_pPerMl = null,
        double? nanoporeZeta_mV = null,
        double? calibrationParticleZeta_mV = null)
    {
        // The list is stored by reference, so later changes the caller makes to the underlying
        // list show through SelectedRecordings.
        SelectedRecordings = selectedRecordings;
        // The recording type is exposed as Type, not RecordingType.
        Type = recordingType;
        CalibrationType = calibrationType;
        MeasurementName = measurementName;
        ElectrolyteType = electrolyte;
        ElectrolyteName = electrolyteName;
        DilutionFactor = dilutionFactor;
        NanoporeId = nanoporeId;
        DeviceType = deviceType;
        SampleFrequency_Hz = sampleFrequency_Hz;
        Stretch_mm = stretch_mm;
        RawConcentration_pPerMl = rawConcentration_pPerMl;
        NanoporeZeta_mV = nanoporeZeta_mV;
        CalibrationParticleZeta_mV = calibrationParticleZeta_mV;
    }

    public IReadOnlyList<ProjectItemHandle> SelectedRecordings { get; }
    public RecordingType Type { get; }
    public CalibrationType CalibrationType { get; }
    public string MeasurementName { get; }
    public ElectrolyteType ElectrolyteType { get; }
    public string ElectrolyteName { get; }
    public double DilutionFactor { get; }
    public string NanoporeId { get; }
    public string DeviceType { get; }
    public uint SampleFrequency_Hz { get; }
    public float Stretch_mm { get; }
    public double? RawConcentration_pPerMl { get; }
    public double? NanoporeZeta_mV { get; }
    public double? CalibrationParticleZeta_mV { get; }
}
