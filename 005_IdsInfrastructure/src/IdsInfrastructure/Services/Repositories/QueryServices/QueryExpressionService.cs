/*
 * Builds LINQ expression trees of two kinds: projections that turn a blockade, a particle-blockade
 * join or a particle into a double, and predicates that pick recordings by bias and pressure
 * relative to a reference recording. Two dispatch methods map a PredicateProperty to one of the
 * projection builders, and the remaining public builders can also be called directly. Returning
 * Expression<Func<...>> rather than delegates lets callers hand the results to IQueryable
 * operators such as Where or OrderBy. The class keeps only constants and no mutable state, so its
 * methods can be called in any order.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Entities.SelectionCriteria;
using WellaRia.Other.Widgets;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace IdsInfrastructure.Services.Repositories.QueryServices;

public class QueryExpressionService : IQueryExpressionService
{
    /// <summary>
    /// Pressure window for the zeta filters, applied symmetrically: a pressure from -10 to 10
    /// inclusive passes.
    /// </summary>
    const int _recordingPressureTolerance_Pa = 10;
    /// <summary>
    /// Used only by the V1P2 filters: the candidate's absolute bias must lie within this much of
    /// the reference's absolute bias, so a reference of -500 accepts absolute biases 490 to 510.
    /// </summary>
    const int _recordingBiasTolerance_mV = 10;
    /// <summary>
    /// Minimum absolute pressure difference from the reference recording that the V1P2 filters
    /// require.
    /// </summary>
    const int _lowerP2ThresholdMagnitude_Pa = 200;
    /// <summary>
    /// V3 band, both bounds inclusive, as fractions of the reference's absolute bias: a reference
    /// of 500 accepts absolute biases 200 to 325.
    /// </summary>
    const float _lowerV3Threshold_Perc = 0.4f;
    const float _upperV3Threshold_Perc = 0.65f;

    /// <summary>
    /// V2 band has an exclusive lower bound and an inclusive upper bound, so a reference of 500
    /// accepts absolute biases above 325 up to 425. A bias exactly at 0.65 times the reference
    /// passes the V3 test and fails the V2 test, so the two bands never overlap.
    /// </summary>
    const float _lowerV2Threshold_Perc = 0.65f;
    const float _upperV2Threshold_Perc = 0.85f;

    /// <summary>
    /// The sample frequency is captured as a constant in the returned expression and is used only
    /// by the start-time and dwell-time cases. Particle properties such as diameter are not handled
    /// here and fall through to the ArgumentException.
    /// </summary>
    public Expression<Func<Blockade, double>> GetBlockadePropertyExpression(PredicateProperty property, double sampleFrequency_Hz)
    {
        return property switch
        {
        PredicateProperty.BlockadeBaseline_nA => CreateBlockadeBaselineNAExpression(),
        PredicateProperty.ParticleBlockadeAverageNoise_nA => CreateBlockadeAverageNoiseNAExpression(),
        PredicateProperty.BlockadeMagnitude_nA => CreateBlockadeMagnitudeNAExpression(),
        PredicateProperty.ParticleStartTime_s => CreateBlockadeStartTimeSecondsExpression(sampleFrequency_Hz),

        // can't use sample rate from recording because it might not be fully loaded. Instead, pass as an argument.
        PredicateProperty.ParticleDwellTime_ms => CreateBlockadeDurationMillisecondsExpression(sampleFrequency_Hz),
        PredicateProperty.ParticleFWHM_ms => CreateBlockadeFwhmDurationMillisecondsExpression(),
        PredicateProperty.ParticleFWQM_ms => CreateBlockadeFwqmDurationMillisecondsExpression(),

        _ => throw new ArgumentException($"Unsupported PredicateProperty {property}"),
        };
    }
 
    /// <summary>
    /// Unlike the Blockade overload, time values read the frequency from each row's joined
    /// Recording, and the particle-level properties are supported as well.
    /// </summary>
    public Expression<Func<ParticleBlockadeJoin, double>> GetParticleBlockadePropertyExpression(PredicateProperty property)
    {
        return property switch
        {
            PredicateProperty.BlockadeBaseline_nA => CreateParticleBlockadeBaselineNaExpression(),
            PredicateProperty.ParticleBlockadeAverageNoise_nA => CreateParticleBlockadeAverageNoiseNaExpression(),
            PredicateProperty.BlockadeMagnitude_nA => CreateParticleBlockadeMagnitudeNaExpression(),
            PredicateProperty.ParticleStartTime_s => CreateParticleBlockadeStartTimeSecondsExpression(),

            PredicateProperty.ParticleDwellTime_ms => CreateParticleBlockadeDurationMillisecondsExpression(),
            PredicateProperty.ParticleFWHM_ms => CreateParticleBlockadeFwhmDurationMillisecondsExpression(),
            PredicateProperty.ParticleFWQM_ms => CreateParticleBlockadeFwqmDurationMillisecondsExpression(),
            PredicateProperty.ParticleDiameter_nM => CreateParticleBlockadeDiameterNmExpression(),
            PredicateProperty.ParticleVolume_nMCubed => CreateParticleBlockadeVolumeNmCubedExpression(),
            PredicateProperty.ParticleCharge_mV => CreateParticleBlockadeChargeMvExpression(),

            _ => throw new ArgumentException($"Unknown PredicateProperty {property}"),
        };
    }

    public Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeBaselineNaExpression()
    {
        return pbj => pbj.Blockade.BaselineSignal;
    }

    public Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeAverageNoiseNaExpression()
    {
        return pbj => pbj.Blockade.AverageNoiseSignal;
    }

    public Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeMagnitudeNaExpression()
    {
        return pbj => pbj.Blockade.BlockadeMagnitude;
    }

    public Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeStartTimeSecondsExpression()
    {
        // Casting the frequency to double makes this a floating-point division, so a start index
        // of 50000 at 250000 Hz gives 0.2 s.
        return pbj => pbj.Blockade.BlockadeStartIndex / (double)pbj.Recording.SampleFrequency_Hz;
    }

    public Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeDurationMillisecondsExpression()
    {
        // Casting the start index makes the subtraction double arithmetic; 500 samples at 250000
        // Hz gives 1000 * 500 / 250000 = 2 ms.
        return pbj => 1000 * (pbj.Blockade.BlockadeEndIndex - (double)pbj.Blockade.BlockadeStartIndex) / pbj.Recording.SampleFrequency_Hz;
    }

    public Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeFwhmDurationMillisecondsExpression()
    {
        // Single needs exactly one Durations entry whose proportion equals 0.5 exactly; with none
        // or several, Single throws when the query runs in memory.
        return pbj => 1000 * pbj.Blockade.Durations.Single(d => d.BlockadeMagnitudeProportion == 0.5).Duration_Seconds.Value;
    }

    public Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeFwqmDurationMillisecondsExpression()
    {
        // Same pattern as the FWHM projection, but selects the entry at a proportion of exactly
        // 0.25.
        return pbj => 1000 * pbj.Blockade.Durations.Single(d => d.BlockadeMagnitudeProportion == 0.25).Duration_Seconds.Value;
    }

    public Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeDiameterNmExpression()
    {
        return pbj => pbj.Particle.Diameter_nM;
    }

    public Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeVolumeNmCubedExpression()
    {
        return pbj => pbj.Particle.Volume_nMCubed;
    }

    public Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeChargeMvExpression()
    {
        return pbj => pbj.Particle.Charge_mV.Value;
    }

    public Expression<Func<Blockade, double>> CreateBlockadeDurationMillisecondsExpression(double sampleFrequency_Hz)
    {
        // Delegates to the shifted overload with a shift of zero samples.
        return CreateBlockadeDurationMillisecondsExpression(sampleFrequency_Hz, 0);
    }

    public Expression<Func<Blockade, double>> CreateBlockadeDurationMillisecondsExpression(double sampleFrequency_Hz, double shift_samples)
    {
        // The shift is added to the sample count before the conversion: end 1200, start 1000,
        // shift 10 at 100000 Hz gives 1000 * 210 / 100000 = 2.1 ms.
        return b => 1000 * (b.BlockadeEndIndex - (double)b.BlockadeStartIndex + shift_samples) / (double)sampleFrequency_Hz;
    }

    public Expression<Func<Blockade, double>> CreateBlockadeBaselineNAExpression()
    {
        return b => b.BaselineSignal;
    }

    public Expression<Func<Blockade, double>> CreateBlockadeAverageNoiseNAExpression()
    {
        return b => b.AverageNoiseSignal;
    }

    public Expression<Func<Blockade, double>> CreateBlockadeMagnitudeNAExpression()
    {
        return b => b.BlockadeMagnitude;
    }

    public Expression<Func<Blockade, double>> CreateBlockadeStartTimeSecondsExpression(double sampleFrequency_Hz)
    {
        // The frequency comes from the argument rather than from the blockade's recording.
        return b => b.BlockadeStartIndex / (double)sampleFrequency_Hz;
    }

    public Expression<Func<Blockade, double>> CreateBlockadeFwhmDurationMillisecondsExpression()
    {
        return b => 1000 * b.Durations.Single(d => d.BlockadeMagnitudeProportion == 0.5).Duration_Seconds.Value;
    }

    public Expression<Func<Blockade, double>> CreateBlockadeFwnmDurationMillisecondsExpression(double blockadeMagnitudeProportion)
    {
        // Generalises the FWHM and FWQM projections. Passing 0.5 gives the same result as the FWHM
        // method, and the proportion must match a stored value exactly or Single finds no entry.
        return b => 1000 * b.Durations.Single(d => d.BlockadeMagnitudeProportion == blockadeMagnitudeProportion).Duration_Seconds.Value;
    }

    public Expression<Func<Blockade, double>> CreateBlockadeFwqmDurationMillisecondsExpression()
    {
        return b => 1000 * b.Durations.Single(d => d.BlockadeMagnitudeProportion == 0.25).Duration_Seconds.Value;
    }

    public Expression<Func<Particle, double>> CreateParticleDiameterNMExpression()
    {
        return p => p.Diameter_nM;
    }

    public Expression<Func<Particle, double>> CreateParticleVolumeNMCubedExpression()
    {
        return p => p.Volume_nMCubed;
    }

    public Expression<Func<Particle, double>> CreateParticleChargeMVExpression()
    {
        return p => p.Charge_mV.Value;
    }

    /// <summary>
    /// Volume_fL divides cubic nanometres by 1e9, since one femtolitre is one cubic micrometre,
    /// which is 1e9 nm³. For example, 4.2e9 nm³ becomes 4.2 fL.
    /// </summary>
    public Expression<Func<Particle, double>> CreateParticleSizeExpression(ParticleSizeUnit particleSizeUnit)
    {
        return particleSizeUnit switch
        {
            ParticleSizeUnit.Diameter_nm => p => p.Diameter_nM,
            ParticleSizeUnit.Volume_fL => p => p.Volume_nMCubed / 1_000_000_000,
            _ => throw new ArgumentException($"Unknown ParticleSizeUnit {particleSizeUnit}"),
        };
    }

    /// <summary>
    /// Only pressure is tested; bias is ignored.
    /// </summary>
    public Expression<Func<Recording, bool>> CreateZetaP1FilterExpression()
    {
        // Pressure must be within 10 Pa either direction; this allows across a 20 Pa band
        return r => r.RecordingPressure <= _recordingPressureTolerance_Pa && r.RecordingPressure >= -_recordingPressureTolerance_Pa;
    }

    /// <summary>
    /// The sign test multiplies the two biases, so a zero bias on either side passes it. With a
    /// reference of -500, a recording at -400 passes, because the product is positive and 400 lies
    /// above 325 and at or below 425. A recording at +400 fails the sign test.
    /// </summary>
    public Expression<Func<Recording, bool>> CreatePulsoidZetaV2P1FilterExpression(Recording V1P1)
    {
        return r =>
            // Should have values in the same +ve/-ve sign direction
            ((r.RecordingBias * V1P1.RecordingBias) >= 0) &&

            // Value and should be <= 85%, and
            (Math.Abs(r.RecordingBias) <= _upperV2Threshold_Perc * Math.Abs(V1P1.RecordingBias)) &&

            // > 65% the bias voltage
            (Math.Abs(r.RecordingBias) > _lowerV2Threshold_Perc * Math.Abs(V1P1.RecordingBias)) &&
            
            // Pressure must be within 10 Pa either direction
            (r.RecordingPressure <= _recordingPressureTolerance_Pa) &&
            (r.RecordingPressure >= -_recordingPressureTolerance_Pa);
    }

    /// <summary>
    /// Identical to the V2 filter apart from the band: with a reference of 500, absolute biases 200
    /// to 325 inclusive pass, and the pressure must still be within ±10.
    /// </summary>
    public Expression<Func<Recording, bool>> CreatePulsoidZetaV3P1FilterExpression(Recording V1P1)
    {
        return r =>
            // Should have values in the same +ve/-ve sign direction
            ((r.RecordingBias * V1P1.RecordingBias) >= 0) &&

            // Value and should be <= 65%, and
            (Math.Abs(r.RecordingBias) <= _upperV3Threshold_Perc * Math.Abs(V1P1.RecordingBias)) &&
            
            // >= 40% the bias voltage
            (Math.Abs(r.RecordingBias) >= _lowerV3Threshold_Perc * Math.Abs(V1P1.RecordingBias)) &&
            
            // Pressure must be within 10 Pa either direction
            (r.RecordingPressure <= _recordingPressureTolerance_Pa) &&
            (r.RecordingPressure >= -_recordingPressureTolerance_Pa);
    }

    /// <summary>
    /// There is no absolute pressure window here; only the difference from the reference counts, in
    /// either direction. With a reference at 0 Pa, a recording at 250 or -250 passes and one at 150
    /// fails, while its bias must also be within ±10 of the reference's magnitude and have the same
    /// sign.
    /// </summary>
    public Expression<Func<Recording, bool>> CreatePulsoidV1P2FilterExpression(Recording V1P1)
    {
        return r =>
            // Should have values in the same +ve/-ve sign direction
            ((r.RecordingBias * V1P1.RecordingBias) >= 0) &&

            // For a V1P2, we need the same bias value as in the pause interval, with a 10 mV tolerance
            (Math.Abs(r.RecordingBias) <= Math.Abs(V1P1.RecordingBias) + _recordingBiasTolerance_mV) &&
            (Math.Abs(r.RecordingBias) >= Math.Abs(V1P1.RecordingBias) - _recordingBiasTolerance_mV) &&
                       
            // Pressure difference must be at least 200 Pa
            (Math.Abs(r.RecordingPressure - V1P1.RecordingPressure) >= _lowerP2ThresholdMagnitude_Pa);
    }

    /// <summary>
    /// Its conditions are the same as CreatePulsoidZetaV2P1FilterExpression, so a change to one
    /// band usually needs matching changes in both.
    /// </summary>
    public Expression<Func<Recording, bool>> CreateExoidZetaV2P1FilterExpression(Recording V1P1)
    {
        return r =>
            // Should have values in the same +ve/-ve sign direction
            ((r.RecordingBias * V1P1.RecordingBias) >= 0) &&

            // Value and should be <= 85%, and
            (Math.Abs(r.RecordingBias) <= _upperV2Threshold_Perc * Math.Abs(V1P1.RecordingBias)) &&
            
            // > 65% the bias voltage
            (Math.Abs(r.RecordingBias) > _lowerV2Threshold_Perc * Math.Abs(V1P1.RecordingBias)) &&
            
            // Pressure must be within 10 Pa either direction
            (r.RecordingPressure <= _recordingPressureTolerance_Pa) &&
            (r.RecordingPressure >= -_recordingPressureTolerance_Pa);
    }

    /// <summary>
    /// Same conditions as CreatePulsoidZetaV3P1FilterExpression.
    /// </summary>
    public Expression<Func<Recording, bool>> CreateExoidZetaV3P1FilterExpression(Recording V1P1)
    {
        return r =>
            // Should have values in the same +ve/-ve sign direction
            ((r.RecordingBias * V1P1.RecordingBias) >= 0) &&

            // Value and should be <= 65%, and
            (Math.Abs(r.RecordingBias) <= _upperV3Threshold_Perc * Math.Abs(V1P1.RecordingBias)) &&
            
            // >= 40% the bias voltage
            (Math.Abs(r.RecordingBias) >= _lowerV3Threshold_Perc * Math.Abs(V1P1.RecordingBias)) &&
            
            // Pressure must be within 10 Pa either direction
            (r.RecordingPressure <= _recordingPressureTolerance_Pa) &&
            (r.RecordingPressure >= -_recordingPressureTolerance_Pa);
    }

    /// <summary>
    /// Same conditions as CreatePulsoidV1P2FilterExpression, including the 200 Pa minimum
    /// difference with no absolute pressure window.
    /// </summary>
    public Expression<Func<Recording, bool>> CreateExoidZetaV1P2FilterExpression(Recording V1P1)
    {
        return r =>
            // Should have values in the same +ve/-ve sign direction
            ((r.RecordingBias * V1P1.RecordingBias) >= 0) &&

            // For a V1P2, we need the same bias value as in the pause interval, with a 10 mV tolerance
            (Math.Abs(r.RecordingBias) <= Math.Abs(V1P1.RecordingBias) + _recordingBiasTolerance_mV) &&
            (Math.Abs(r.RecordingBias) >= Math.Abs(V1P1.RecordingBias) - _recordingBiasTolerance_mV) &&
                       
            // Pressure difference must be at least 200 Pa
            (Math.Abs(r.RecordingPressure - V1P1.RecordingPressure) >= _lowerP2ThresholdMagnitude_Pa);
    }
}
