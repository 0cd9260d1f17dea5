/*
 * Chooses which blockade or particle quantity a histogram bins; each Description gives its display
 * label.
 */
using System.ComponentModel;

namespace WellaRia.Other.Widgets;

public enum HistogramType
{
    [Description("Blockade Duration")] BlockadeDuration,
    [Description("Blockade FWHM")] BlockadeFwhm,
    [Description("Blockade Magnitude")] BlockadeMagnitude,
    [Description("Particle Size")] ParticleSize,
    [Description("Particle Charge")] ParticleCharge
}
