/*
 * Builders for Recording, Measurement and Blockade entities whose defaults agree with one another
 * (NP-1 nanopore, Exoid device, 250 kHz, stretch 45, PBS 137 mM), so entities differ only in what
 * a test passes.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;

namespace Domain.Tests;

/// <summary>Builds domain entities with the values a test cares about and plausible defaults for the rest.</summary>
internal static class DomainTestData
{
    /// <summary>
    /// The sample name is built from type, bias and pressure, so recordings that differ only in
    /// those get distinct names.
    /// </summary>
    public static Recording Recording(RecordingType type = RecordingType.Sample, int bias_mV = 300, int pressure_Pa = 0,
        string nanoporeId = "NP-1", float stretch = 45f, uint sampleFrequency_Hz = 250_000, double calibrationParticleDiameter_nm = 100,
        string deviceType = "Exoid", ElectrolyteType electrolyte = ElectrolyteType.PBS_137mM, double dilution = 1)
        => new(projectId: 1, recordingType: type, electrolyteName: "PBS (137 mM)", investigationId: "Inv", deviceId: "Dev",
            deviceType: deviceType, sampleName: $"{type} {bias_mV} mV {pressure_Pa} Pa", calibrationParticleDiameter: calibrationParticleDiameter_nm,
            calibrationRawConcentration_pPerMl: 1e9, dilutionFactor: dilution, nanoporeId: nanoporeId, recordingPressure: pressure_Pa,
            recordingBias: bias_mV, recordingStretch: stretch, sampleFrequency_Hz: sampleFrequency_Hz, electrolyteType: electrolyte,
            recordingTimestamp: null);

    /// <summary>
    /// The positional values mirror Recording's defaults: NP-1, Exoid, 250 000 Hz and stretch 45.
    /// </summary>
    public static Measurement Measurement(RecordingType type, CalibrationType calibrationType)
        => new(type, calibrationType, type.ToString(), ElectrolyteType.PBS_137mM, "PBS (137 mM)", null, 1, "NP-1", "Exoid",
            250_000, 45f, null, null);

    /// <summary>A blockade whose full widths at the pore positions 0.15 ... 0.5 are passed at the given speeds (1/ms).</summary>
    public static Blockade Blockade(ulong id, double baseline_nA, double magnitude_nA, Func<double, double>? speedAtPorePosition_inverseMs = null)
        => new(id, 0, baseline_nA, 0.01, magnitude_nA, id * 1000, id * 1000 + 100,
            PorePositions.Select(p => new FullWidthNthMaximumItem
            {
                BlockadeMagnitudeProportion = p,
                Duration_Seconds = 1 / ((speedAtPorePosition_inverseMs?.Invoke(p) ?? 1) * 1000),
            }).ToList());

    /// <summary>
    /// Each Blockade gets one full-width item per position, lasting 1/(speed × 1000) s: a speed of
    /// 1 per ms gives 0.001 s and 0.78 per ms about 0.00128 s. Its start and end are set from the
    /// id, so later ids start later.
    /// </summary>
    public static readonly double[] PorePositions = [0.15, 0.2, 0.25, 0.3, 0.35, 0.4, 0.45, 0.5];
}
