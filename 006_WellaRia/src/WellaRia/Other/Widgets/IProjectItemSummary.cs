namespace WellaRia.Other.Widgets;

/// <summary>
/// The summary of a project item (<see cref="RecordingSummary"/>, <see cref="CalibratedMeasurementSummary"/>).
/// </summary>
public interface IProjectItemSummary
{
}
