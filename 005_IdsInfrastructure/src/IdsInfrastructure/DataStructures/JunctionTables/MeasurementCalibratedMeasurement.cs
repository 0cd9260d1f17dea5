namespace IdsInfrastructure.DataStructures.JunctionTables;

/// <summary>
/// Junction table of the many-to-many relation between measurements and calibrated measurements.
/// </summary>
public class MeasurementCalibratedMeasurement
{
    public long MeasurementId { get; set; }
    public ulong CalibratedMeasurementId { get; set; }
}
