using System.ComponentModel;

// Used unqualified throughout the domain, the infrastructure and the GUI: declared in the global namespace.
public enum RecordingType
{
    [Description("Calibration")] Calibration,
    [Description("Sample")] Sample
}
