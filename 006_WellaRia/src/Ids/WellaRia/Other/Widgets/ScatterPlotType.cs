namespace WellaRia.Other.Widgets;

public enum ScatterPlotType
{
    BlockadeFwhmVsMagnitude,
    BlockadeFwhmVsDuration,
    BlockadeDurationVsMagnitude,
    ParticleSizeVsCharge,
    BlockadeFwhmVsParticleSize,
    BlockadeDurationVsParticleSize,
    BlockadeCountVsBlockadeStartTime
}
