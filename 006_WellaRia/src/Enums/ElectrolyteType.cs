using System.ComponentModel;

// Used unqualified throughout the domain, the infrastructure and the GUI (ElectrolyteTypeExtensions sits in the
// global namespace too): declared in the global namespace.
public enum ElectrolyteType
{
    [Description("PBS (137 mM)")] PBS_137mM,
    [Description("KCL Tris (100 mM)")] KclTris_100mM,
    [Description("KCL Tris (10 mM)")] KclTris_10mM,
    [Description("KCL Hepes (100 mM)")] KclHepes_100mM,
    [Description("Custom")] Custom
}
