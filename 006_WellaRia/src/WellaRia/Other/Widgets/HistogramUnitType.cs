/*
 * Chooses the histogram's y-axis unit: population percentage, raw count, or particles per mL.
 */
using System.ComponentModel;

namespace WellaRia.Other.Widgets;

public enum HistogramUnitType
{
    [Description("% Population")] Percentage,
    [Description("Count")] Count,
    [Description("Concentration (particles/mL)")] Concentration_pPerMl
}
