namespace WellaRia.Other.Widgets;

public enum HistogramType
{
    BlockadeDuration,
    BlockadeFwhm,
    BlockadeMagnitude,
    ParticleSize,
    ParticleCharge
}
