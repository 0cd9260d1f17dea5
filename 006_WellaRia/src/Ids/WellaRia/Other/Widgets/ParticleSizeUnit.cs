namespace WellaRia.Other.Widgets;

public enum ParticleSizeUnit
{
    Diameter_nm,
    Volume_fL
}
