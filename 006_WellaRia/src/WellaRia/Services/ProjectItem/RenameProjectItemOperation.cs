/*
 * Renames measurements and calibrated measurements as a project item visitor, taking the new name
 * from a user-defined renaming configuration. Each supported Visit checks the configuration first,
 * sets the name, then adds a ProjectItemEditedEvent carrying a handle with the item's type and id.
 * Recordings and measurement subsets are rejected with an InvalidOperationException.
 */
using GUI.ViewModels.DialogWindows;
using WellaRia.DomainEvents.Projects;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Projects;
using WellaRia.ValueObjects;

namespace WellaRia.Services.ProjectItem;

public class RenameProjectItemOperation(IUserDefinedRenamingConfiguration renamingConfiguration) : IProjectItemOperationVisitor
{
    private IUserDefinedRenamingConfiguration _renamingConfiguration = renamingConfiguration;
    public void Visit(Recording recording)
    {
        throw new InvalidOperationException("Rename operation not supported for recordings.");
    }

    public void Visit(Measurement measurement)
    {
        // Validation runs before any change, so an invalid configuration throws and leaves the
        // name untouched.
        if (!_renamingConfiguration.ConfigurationIsValid())
            throw new InvalidOperationException("Invalid renaming configuration.");

        measurement.MeasurementName = _renamingConfiguration.ItemName;
        measurement.AddDomainEvent(new ProjectItemEditedEvent(new ProjectItemHandle(typeof(Measurement), measurement.Id)));
    }

    public void Visit(CalibratedMeasurement calibratedMeasurement)
    {
        if (!_renamingConfiguration.ConfigurationIsValid())
            throw new InvalidOperationException("Invalid renaming configuration.");

        calibratedMeasurement.Name = _renamingConfiguration.ItemName;
        calibratedMeasurement.AddDomainEvent(new ProjectItemEditedEvent(new ProjectItemHandle(typeof(CalibratedMeasurement), calibratedMeasurement.Id)));
    }

    public void Visit(MeasurementSubset measurementSubset)
    {
        throw new InvalidOperationException("Rename operation not supported for measurement subsets.");
    }

    public bool ProjectItemSupported(IProjectItem projectItem)
    {
        // Uses type tests, so subclasses of either type are also reported as supported.
        return projectItem is Measurement || projectItem is CalibratedMeasurement;
    }
}
