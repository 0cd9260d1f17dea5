/*
 * Builds flat BlockadeSummary rows for export and display from stored blockades, using the sample
 * frequency to turn sample indices into seconds and milliseconds. One path starts from a joined
 * particle record and also fills particle diameter, volume and zeta. The other starts from a bare
 * blockade and leaves those three columns empty. Both sort the blockade's Durations by magnitude
 * proportion and read positions 0 to 13, so each blockade needs at least 14 durations or indexing
 * throws ArgumentOutOfRangeException.
 */
using System.Diagnostics.CodeAnalysis;
using WellaRia.Entities.Recordings;
using WellaRia.Other.Widgets;
using WellaRia.ValueObjects;

namespace IdsInfrastructure.Services.Widget;

public class BlockadeSummaryFactory : IBlockadeSummaryFactory
{
    /// <summary>
    /// Recording and Blockade from the join are dereferenced directly, while a null Particle only
    /// leaves the diameter, volume and zeta columns null.
    /// </summary>
    public BlockadeSummary CreateParticleSummary(ParticleBlockadeJoin particle)
    {
        var sampleFrequency_Hz = particle.Recording.SampleFrequency_Hz;
        var blockade = particle.Blockade;
        // Ascending order puts the smallest magnitude proportion first. Position 9 fills both the
        // FWHM and FW 0.50 columns, and position 4 fills both FWQM and FW 0.25. A null
        // Duration_Seconds makes the double cast throw.
        var orderedDurations = blockade.Durations.OrderBy(d => d.BlockadeMagnitudeProportion).ToList();
        // Start time uses index + 1: start index 49 at 10,000 Hz gives 50 / 10,000 = 0.005 s.
        // Duration counts samples from start to end in milliseconds: indices 100 to 150 at 10,000
        // Hz give 1000 × 50 / 10,000 = 5 ms.
        var blockadeSummary = new BlockadeSummary
        {
            RecordingName = particle.Recording.SampleName,
            BlockadeStartTime_s = (double)(blockade.BlockadeStartIndex + 1) / sampleFrequency_Hz,
            BaselineSignal_nA = particle.Blockade.BaselineSignal,
            AverageNoiseSignal_nA = particle.Blockade.AverageNoiseSignal,
            BlockadeMagnitude_nA = particle.Blockade.BlockadeMagnitude,
            Duration_ms = 1000.0 * (particle.Blockade.BlockadeEndIndex - particle.Blockade.BlockadeStartIndex) / particle.Recording.SampleFrequency_Hz,
            BlockadeFwhmDuration_ms = (double)orderedDurations[9].Duration_Seconds! * 1000,
            BlockadeFwqmDuration_ms = (double)orderedDurations[4].Duration_Seconds! * 1000,
            Fw005mDuration_ms = (double)orderedDurations[0].Duration_Seconds! * 1000,
            Fw010mDuration_ms = (double)orderedDurations[1].Duration_Seconds! * 1000,
            Fw015mDuration_ms = (double)orderedDurations[2].Duration_Seconds! * 1000,
            Fw020mDuration_ms = (double)orderedDurations[3].Duration_Seconds! * 1000,
            Fw025mDuration_ms = (double)orderedDurations[4].Duration_Seconds! * 1000,
            Fw030mDuration_ms = (double)orderedDurations[5].Duration_Seconds! * 1000,
            Fw035mDuration_ms = (double)orderedDurations[6].Duration_Seconds! * 1000,
            Fw040mDuration_ms = (double)orderedDurations[7].Duration_Seconds! * 1000,
            Fw045mDuration_ms = (double)orderedDurations[8].Duration_Seconds! * 1000,
            Fw050mDuration_ms = (double)orderedDurations[9].Duration_Seconds! * 1000,
            Fw060mDuration_ms = (double)orderedDurations[10].Duration_Seconds! * 1000,
            Fw070mDuration_ms = (double)orderedDurations[11].Duration_Seconds! * 1000,
            Fw080mDuration_ms = (double)orderedDurations[12].Duration_Seconds! * 1000,
            Fw090mDuration_ms = (double)orderedDurations[13].Duration_Seconds! * 1000,
            ParticleDiameter_nm = particle.Particle?.Diameter_nM,
            ParticleVolume_nmCubed = particle.Particle?.Volume_nMCubed,
            ParticleZeta_mV = particle.Particle?.Charge_mV
        };

        return blockadeSummary;
    }
    
    /// <summary>
    /// The sample frequency comes from the caller rather than from the parent recording, so all
    /// times scale by whatever value is passed.
    /// </summary>
    public BlockadeSummary CreateBlockadeSummary(Blockade blockade, double sampleFrequency_Hz, IEnumerable<Recording>? parentRecordings = null)
    {
        // Single throws if the list holds no recording with the blockade's RecordingId or holds
        // more than one. Passing no list skips the lookup and leaves the recording name empty.
        var parentRecording = parentRecordings?.Single(r => r.Id == blockade.RecordingId);

        var orderedDurations = blockade.Durations.OrderBy(d => d.BlockadeMagnitudeProportion).ToList();
        var blockadeSummary = new BlockadeSummary
        {
            RecordingName = parentRecording != null ? parentRecording.SampleName : "",
            BlockadeStartTime_s = (blockade.BlockadeStartIndex + 1) / sampleFrequency_Hz,
            BaselineSignal_nA = blockade.BaselineSignal,
            AverageNoiseSignal_nA = blockade.AverageNoiseSignal,
            BlockadeMagnitude_nA = blockade.BlockadeMagnitude,
            Duration_ms = 1000.0 * (blockade.BlockadeEndIndex - blockade.BlockadeStartIndex) / sampleFrequency_Hz,
            BlockadeFwhmDuration_ms = (double)orderedDurations[9].Duration_Seconds! * 1000,
            BlockadeFwqmDuration_ms = (double)orderedDurations[4].Duration_Seconds! * 1000,
            Fw005mDuration_ms = (double)orderedDurations[0].Duration_Seconds! * 1000,
            Fw010mDuration_ms = (double)orderedDurations[1].Duration_Seconds! * 1000,
            Fw015mDuration_ms = (double)orderedDurations[2].Duration_Seconds! * 1000,
            Fw020mDuration_ms = (double)orderedDurations[3].Duration_Seconds! * 1000,
            Fw025mDuration_ms = (double)orderedDurations[4].Duration_Seconds! * 1000,
            Fw030mDuration_ms = (double)orderedDurations[5].Duration_Seconds! * 1000,
            Fw035mDuration_ms = (double)orderedDurations[6].Duration_Seconds! * 1000,
            Fw040mDuration_ms = (double)orderedDurations[7].Duration_Seconds! * 1000,
            Fw045mDuration_ms = (double)orderedDurations[8].Duration_Seconds! * 1000,
            Fw050mDuration_ms = (double)orderedDurations[9].Duration_Seconds! * 1000,
            Fw060mDuration_ms = (double)orderedDurations[10].Duration_Seconds! * 1000,
            Fw070mDuration_ms = (double)orderedDurations[11].Duration_Seconds! * 1000,
            Fw080mDuration_ms = (double)orderedDurations[12].Duration_Seconds! * 1000,
            Fw090mDuration_ms = (double)orderedDurations[13].Duration_Seconds! * 1000,
            ParticleDiameter_nm = null,
            ParticleVolume_nmCubed = null,
            ParticleZeta_mV = null
        };

        return blockadeSummary;
    }
}
