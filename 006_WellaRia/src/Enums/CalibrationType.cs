using System.ComponentModel;

// Used unqualified throughout the domain, the infrastructure and the GUI: declared in the global namespace.
public enum CalibrationType
{
    [Description("Size & Concentration")] SizeAndConcentration,
    [Description("Size & Zeta")] SizeAndZeta
}
