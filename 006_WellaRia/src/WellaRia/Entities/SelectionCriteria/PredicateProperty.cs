using System.ComponentModel;

namespace WellaRia.Entities.SelectionCriteria;

/// <summary>
/// A blockade or particle property a filter clause or the blockade summary ordering refers to.
/// The description is "Name (unit)": <see cref="WellaRia.Helpers.Entitites.SelectionCriteria.UserDefinedClauseHelper"/> reads the unit from it.
/// </summary>
public enum PredicateProperty
{
    [Description("Baseline Current (nA)")] BlockadeBaseline_nA,
    [Description("RMS Noise (nA)")] ParticleBlockadeAverageNoise_nA,
    [Description("Blockade Magnitude (nA)")] BlockadeMagnitude_nA,
    [Description("Blockade Start Time (s)")] ParticleStartTime_s,
    [Description("Blockade Duration (ms)")] ParticleDwellTime_ms,
    [Description("Blockade FWHM Duration (ms)")] ParticleFWHM_ms,
    [Description("Blockade FWQM Duration (ms)")] ParticleFWQM_ms,
    [Description("Particle Diameter (nm)")] ParticleDiameter_nM,
    [Description("Particle Volume (nm3)")] ParticleVolume_nMCubed,
    [Description("Particle Zeta (mV)")] ParticleCharge_mV
}
