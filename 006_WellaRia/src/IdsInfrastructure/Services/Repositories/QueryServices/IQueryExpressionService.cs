/*
 * Declares factories for LINQ expression trees that compute a double from a Blockade, Particle or
 * ParticleBlockadeJoin, or a bool predicate over Recording. Returning Expression<Func<...>> rather
 * than a plain Func lets a LINQ query provider translate the body, for example into a database
 * query, or lets a caller Compile it. Most Blockade measures have a ParticleBlockadeJoin
 * counterpart. The Blockade duration and start-time creators take sampleFrequency_Hz, while their
 * join counterparts take no arguments.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Entities.SelectionCriteria;
using WellaRia.Other.Widgets;
using System;
using System.Linq.Expressions;

namespace IdsInfrastructure.Services.Repositories.QueryServices;

public interface IQueryExpressionService
{
    Expression<Func<Blockade, double>> CreateBlockadeAverageNoiseNAExpression();
    Expression<Func<Blockade, double>> CreateBlockadeBaselineNAExpression();
    Expression<Func<Blockade, double>> CreateBlockadeDurationMillisecondsExpression(double sampleFrequency_Hz);
    /// <summary>
    /// Overload that takes shift_samples as well as the frequency. It still yields a double that
    /// the method name gives in milliseconds.
    /// </summary>
    Expression<Func<Blockade, double>> CreateBlockadeDurationMillisecondsExpression(double sampleFrequency_Hz, double shift_samples);
    Expression<Func<Blockade, double>> CreateBlockadeMagnitudeNAExpression();
    Expression<Func<Blockade, double>> CreateBlockadeStartTimeSecondsExpression(double sampleFrequency_Hz);
    Expression<Func<Blockade, double>> CreateBlockadeFwhmDurationMillisecondsExpression();
    Expression<Func<Particle, double>> CreateParticleDiameterNMExpression();
    Expression<Func<Particle, double>> CreateParticleVolumeNMCubedExpression();
    Expression<Func<Particle, double>> CreateParticleChargeMVExpression();
    /// <summary>
    /// Unlike the Fwhm and Fwqm creators, this one takes the magnitude proportion from the caller
    /// as blockadeMagnitudeProportion.
    /// </summary>
    Expression<Func<Blockade, double>> CreateBlockadeFwnmDurationMillisecondsExpression(double blockadeMagnitudeProportion);
    Expression<Func<Blockade, double>> CreateBlockadeFwqmDurationMillisecondsExpression();
    /// <summary>
    /// Each recording filter except CreateZetaP1FilterExpression takes a reference Recording named
    /// V1P1 and builds a predicate over other recordings.
    /// </summary>
    Expression<Func<Recording, bool>> CreatePulsoidV1P2FilterExpression(Recording V1P1);
    Expression<Func<Recording, bool>> CreatePulsoidZetaV3P1FilterExpression(Recording V1P1);
    Expression<Func<Recording, bool>> CreatePulsoidZetaV2P1FilterExpression(Recording V1P1);
    Expression<Func<Recording, bool>> CreateZetaP1FilterExpression();
    Expression<Func<Recording, bool>> CreateExoidZetaV1P2FilterExpression(Recording V1P1);
    Expression<Func<Recording, bool>> CreateExoidZetaV3P1FilterExpression(Recording V1P1);
    Expression<Func<Recording, bool>> CreateExoidZetaV2P1FilterExpression(Recording V1P1);
    /// <summary>
    /// The caller picks the unit of the returned size with ParticleSizeUnit.
    /// </summary>
    Expression<Func<Particle, double>> CreateParticleSizeExpression(ParticleSizeUnit particleSizeUnit);
    /// <summary>
    /// Maps one PredicateProperty to a join expression; unlike GetBlockadePropertyExpression, it
    /// takes no sample frequency.
    /// </summary>
    Expression<Func<ParticleBlockadeJoin, double>> GetParticleBlockadePropertyExpression(PredicateProperty property);
    Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeBaselineNaExpression();
    Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeAverageNoiseNaExpression();
    Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeMagnitudeNaExpression();
    Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeStartTimeSecondsExpression();
    Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeDurationMillisecondsExpression();
    Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeFwhmDurationMillisecondsExpression();
    Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeDiameterNmExpression();
    Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeVolumeNmCubedExpression();
    Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeChargeMvExpression();
    /// <summary>
    /// Blockade counterpart of GetParticleBlockadePropertyExpression; it also takes
    /// sampleFrequency_Hz, like the frequency-taking Blockade creators.
    /// </summary>
    Expression<Func<Blockade, double>> GetBlockadePropertyExpression(PredicateProperty property, double sampleFrequency_Hz);
    Expression<Func<ParticleBlockadeJoin, double>> CreateParticleBlockadeFwqmDurationMillisecondsExpression();
}
