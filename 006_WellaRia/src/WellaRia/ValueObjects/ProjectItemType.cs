/*
 * Kinds of project item: recording, measurement, calibrated measurement, or measurement subset.
 */
namespace WellaRia.ValueObjects;

public enum ProjectItemType
{
    Recording,
    Measurement,
    CalibratedMeasurement,
    MeasurementSubset
}
