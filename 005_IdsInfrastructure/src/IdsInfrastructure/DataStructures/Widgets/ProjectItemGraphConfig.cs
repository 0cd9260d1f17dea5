namespace IdsInfrastructure.DataStructures.Widgets;

/// <summary>
/// How a project item is drawn in the graph widgets (colour as Avalonia hex "#AARRGGBB", scatter marker).
/// Stored in the GraphConfig table; exactly one of the project item ids is set.
/// </summary>
public class ProjectItemGraphConfig
{
    private ProjectItemGraphConfig()
    {
        Colour = string.Empty;
    }

    public ProjectItemGraphConfig(string Colour, ScatterMarkerType MarkerEnum, long? MeasurementId = null,
        long? RecordingId = null, ulong? CalibratedMeasurementId = null, ulong? MeasurementSubsetId = null)
    {
        this.Colour = Colour;
        this.MarkerEnum = MarkerEnum;
        this.MeasurementId = MeasurementId;
        this.RecordingId = RecordingId;
        this.CalibratedMeasurementId = CalibratedMeasurementId;
        this.MeasurementSubsetId = MeasurementSubsetId;
    }

    public ulong Id { get; private set; }
    public string Colour { get; set; }
    public ScatterMarkerType MarkerEnum { get; set; }
    public long? MeasurementId { get; private set; }
    public long? RecordingId { get; private set; }
    public ulong? CalibratedMeasurementId { get; private set; }
    public ulong? MeasurementSubsetId { get; private set; }
}
