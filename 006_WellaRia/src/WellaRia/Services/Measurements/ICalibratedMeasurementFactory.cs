/*
 * Builds a CalibratedMeasurement from its config; unlike IMeasurementFactory, it takes no unit of
 * work.
 */
using WellaRia.Entities.Measurements;

namespace WellaRia.Services.Measurements;

public interface ICalibratedMeasurementFactory
{
    CalibratedMeasurement CreateCalibratedMeasurement(CalibratedMeasurementConfig calibratedMeasurementConfig);
}
