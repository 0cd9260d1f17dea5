namespace WellaRia.Other.Widgets;

/// <summary>
/// All information required to embed in a blockade summary report.
/// </summary>
public class BlockadeSummaryMetaData(string projectItemName, string electrolyteName, double voltage_mV, double stretch_mm,
    double pressure_Pa, string recordingType, string calibrationType, string projectItemType)
{
    #region Properties
    /// <summary>
    /// Name of project item.
    /// </summary>
    public string ProjectItemName { get; } = projectItemName;
    /// <summary>
    /// Name of electrolyte.
    /// </summary>
    public string ElectrolyteName { get; } = electrolyteName;
    /// <summary>
    /// Volts applied during recording(s).
    /// </summary>
    public double Voltage_mV { get; } = voltage_mV;
    /// <summary>
    /// Distance of nanopore stretch during recording(s).
    /// </summary>
    public double Stretch_mm { get; } = stretch_mm;
    /// <summary>
    /// Amount of pressure applied during recording(s).
    /// </summary>
    public double Pressure_Pa { get; } = pressure_Pa;
    /// <summary>
    /// Name of recording(s) type.
    /// </summary>
    public string RecordingType { get; } = recordingType;
    /// <summary>
    /// Name of calibration type.
    /// </summary>
    public string CalibrationType { get; } = calibrationType;
    /// <summary>
    /// Name of the project item type.
    /// </summary>
    public string ProjectItemType { get; } = projectItemType;
    #endregion
}
