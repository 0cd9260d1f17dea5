namespace WellaRia.Other.Widgets;

public enum HistogramUnitType
{
    Percentage,
    Count,
    Concentration_pPerMl
}
