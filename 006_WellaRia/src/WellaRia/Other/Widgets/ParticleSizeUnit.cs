/*
 * Chooses whether particle size is given as diameter in nm or volume in fL.
 */
using System.ComponentModel;

namespace WellaRia.Other.Widgets;

public enum ParticleSizeUnit
{
    [Description("Diameter (nm)")] Diameter_nm,
    [Description("Volume (fL)")] Volume_fL
}
