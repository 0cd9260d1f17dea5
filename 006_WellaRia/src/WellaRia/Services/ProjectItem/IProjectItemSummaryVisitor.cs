using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Other.Widgets;

namespace WellaRia.Services.ProjectItem;

/// <summary>
/// A visitor which builds project item summaries from the underlying entity
/// </summary>
public interface IProjectItemSummaryVisitor
{
	RecordingSummary Visit(Recording recording);
	CalibratedMeasurementSummary Visit(CalibratedMeasurement calibratedMeasurement);
	/// <summary>
	/// A subset gets the same summary type as a calibrated measurement. Plain measurements have no
	/// overload here.
	/// </summary>
	CalibratedMeasurementSummary Visit(MeasurementSubset measurementSubset);
}
