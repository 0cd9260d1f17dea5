/*
 * Chooses the pair of blockade or particle quantities a scatter plot sets against each other, with
 * each Description as its label. The last value pairs the blockade count with start time, while
 * the others pair two measured quantities.
 */
using System.ComponentModel;

namespace WellaRia.Other.Widgets;

public enum ScatterPlotType
{
    [Description("Blockade FWHM Vs Blockade Magnitude")] BlockadeFwhmVsMagnitude,
    [Description("Blockade FWHM Vs Blockade Duration")] BlockadeFwhmVsDuration,
    [Description("Blockade Duration Vs Blockade Magnitude")] BlockadeDurationVsMagnitude,
    [Description("Particle Size Vs Particle Charge")] ParticleSizeVsCharge,
    [Description("Blockade FWHM Vs Particle Size")] BlockadeFwhmVsParticleSize,
    [Description("Blockade Duration Vs Particle Size")] BlockadeDurationVsParticleSize,
    [Description("Blockade Count Vs Blockade Start Time")] BlockadeCountVsBlockadeStartTime
}
