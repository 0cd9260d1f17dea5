/*
 * Builds a CalibratedMeasurement from the calibration measurement, sample measurement, name and
 * calibration type in a config object, and attaches a ProjectItemCreatedEvent to it before
 * returning it.
 */
using WellaRia.DomainEvents.Projects;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;

namespace WellaRia.Services.Measurements;

public class CalibratedMeasurementFactory : ICalibratedMeasurementFactory
{
    public CalibratedMeasurement CreateCalibratedMeasurement(CalibratedMeasurementConfig calibratedMeasurementConfig)
    {
        var calMeasurement = new CalibratedMeasurement(calibratedMeasurementConfig.CalibrationMeasurement, calibratedMeasurementConfig.SampleMeasurement, 
            calibratedMeasurementConfig.Name, calibratedMeasurementConfig.CalibrationType);
        calMeasurement.AddDomainEvent(new ProjectItemCreatedEvent(calMeasurement));
        return calMeasurement;
    }
}
