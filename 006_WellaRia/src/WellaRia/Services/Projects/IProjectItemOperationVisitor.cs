using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;

namespace WellaRia.Services.Projects;

/// <summary>
/// A visitor which is responsible for performing some operation on items which may appear in the project tree
/// This allows us to separate the code required to do one operation from its representation in that tree structure so it can be modified or extended
/// without changing the data model
/// </summary>
public interface IProjectItemOperationVisitor
{
	/// <summary>
	/// A new project item type needs an overload here, and every implementing visitor must then add
	/// it too.
	/// </summary>
	void Visit(Recording recording);
	void Visit(Measurement measurement);
	void Visit(CalibratedMeasurement calibratedMeasurement);
	void Visit(MeasurementSubset measurementSubset);
	bool ProjectItemSupported(IProjectItem projectItem);
}
