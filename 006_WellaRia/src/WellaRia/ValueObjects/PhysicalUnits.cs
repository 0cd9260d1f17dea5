/*
 * Physical units for displayed quantities. Each carries its short symbol, such as nA or
 * particles/mL, in a System.ComponentModel Description attribute that can be read by reflection.
 */
using System.ComponentModel;

namespace WellaRia.ValueObjects;

public enum PhysicalUnits
{
    [Description("nA")] NanoAmperes,
    [Description("pA")] PicoAmperes,
    [Description("ms")] MilliSeconds,
    [Description("s")] Seconds,
    [Description("mV")] MilliVolts,
    [Description("Pa")] Pascals,
    [Description("particles/min")] ParticlesPerMinute,
    [Description("particles/mL")] ParticlesPerMilliliter,
    [Description("nm")] NanoMeters,
    [Description("")] Unitless
}
