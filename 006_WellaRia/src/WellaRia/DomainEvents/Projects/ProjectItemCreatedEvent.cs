/*
 * Domain event raised for a newly created project item. It keeps the item itself and builds the
 * item's handle only when NewProjectItemHandle is read.
 */
using Domain.Services.DomainEvents;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Entities.Project;
using WellaRia.ValueObjects;

namespace WellaRia.DomainEvents.Projects;

public class ProjectItemCreatedEvent : IDomainEvent
{
    private IProjectItem projectItem;
    public ProjectItemCreatedEvent(IProjectItem projectItem)
    {
        this.projectItem = projectItem;
    }
    /// <summary>
    /// Each read builds a new handle from the item's runtime type and its Id. An item of any other
    /// IProjectItem type makes this read throw System.Exception; the constructor does not throw.
    /// </summary>
    public ProjectItemHandle NewProjectItemHandle => this.projectItem switch
    {
        Recording r => new ProjectItemHandle(typeof(Recording), r.Id),
        Measurement m => new ProjectItemHandle(typeof(Measurement), m.Id),
        CalibratedMeasurement cm => new ProjectItemHandle(typeof(CalibratedMeasurement), cm.Id),
        MeasurementSubset ms => new ProjectItemHandle(typeof(MeasurementSubset), ms.Id),
        _ => throw new System.Exception()
    };
    public void Publish(IDomainEventPublisher publisher)
        => publisher.PublishEvent(this);
}
