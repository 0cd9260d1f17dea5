/*
 * Turns electrolyte names read from recording details into ElectrolyteType values, with separate
 * tables for Exoid and Pulsoid names.
 */
namespace WellaRia.Services.Recordings;

public static class ElectrolyteParsingService
{
    public static ElectrolyteType ParseExoid(string electrolyteName)
    {
        // Each type accepts a display spelling and its enum-member spelling. Matching is exact and
        // case-sensitive, so any other text, including different spacing or casing, yields Custom.
        return electrolyteName switch
        {
            "PBS (137 mM)" => ElectrolyteType.PBS_137mM,
            "PBS_137mM" => ElectrolyteType.PBS_137mM,
            "KCL Tris (100 mM)" => ElectrolyteType.KclTris_100mM,
            "KclTris_100mM" => ElectrolyteType.KclTris_100mM,
            "KCL Tris (10 mM)" => ElectrolyteType.KclTris_10mM,
            "KclTris_10mM" => ElectrolyteType.KclTris_10mM,
            "KCL Hepes (100 mM)" => ElectrolyteType.KclHepes_100mM,
            "KclHepes_100mM" => ElectrolyteType.KclHepes_100mM,
            _ => ElectrolyteType.Custom,
        };
    }

    public static ElectrolyteType ParsePulsoid(string electrolyteName)
    {
        // Only this one name is recognised, and it maps to PBS_137mM; everything else is Custom.
        return electrolyteName switch
        {
            "Belvonia Measurement Electrolyte (ME)" => ElectrolyteType.PBS_137mM,
            _ => ElectrolyteType.Custom,
        };
    }
}
