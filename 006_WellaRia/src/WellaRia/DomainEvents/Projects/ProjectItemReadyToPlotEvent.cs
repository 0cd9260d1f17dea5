/*
 * Domain event announcing that a project item can be plotted. It carries the item's handle and the
 * import session number, both stored unchanged, and Publish passes it to the publisher.
 */
using Domain.Services.DomainEvents;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Entities.Project;
using WellaRia.ValueObjects;

namespace WellaRia.DomainEvents.Projects;

public class ProjectItemReadyToPlotEvent : IDomainEvent
{
    public ProjectItemReadyToPlotEvent(ProjectItemHandle itemHandle, int importSession)
    {
        ItemHandle = itemHandle;
        ImportSession = importSession;
    }
    public ProjectItemHandle ItemHandle { get; }
    public int ImportSession { get; }
    public void Publish(IDomainEventPublisher publisher)
        => publisher.PublishEvent(this);
}
