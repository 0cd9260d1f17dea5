namespace IdsInfrastructure.DataStructures.JunctionTables;

/// <summary>
/// Junction table of the many-to-many relation between measurements and recordings.
/// </summary>
public class MeasurementRecording
{
    public long MeasurementId { get; set; }
    public long RecordingId { get; set; }
}
