/*
 * Holds a name, a calibration type and two measurements, all set once in the constructor. The
 * constructor takes the sample before the calibration, the reverse of CalibratedMeasurement's
 * constructor order.
 */
namespace WellaRia.Entities.Measurements;

public class CalibratedMeasurementConfig
{
    public CalibratedMeasurementConfig(string name, CalibrationType calibrationType, Measurement sampleMeasurement,
        Measurement calibrationMeasurement)
    {
        Name = name;
        CalibrationType = calibrationType;
        SampleMeasurement = sampleMeasurement;
        CalibrationMeasurement = calibrationMeasurement;
    }

    public Measurement CalibrationMeasurement { get; }
    public Measurement SampleMeasurement { get; }
    public string Name { get; }
    public CalibrationType CalibrationType { get; }
}
