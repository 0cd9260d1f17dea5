/*
 * Domain event announcing that a project item was edited; it carries the edited item's handle and
 * passes itself to the publisher's PublishEvent.
 */
using Domain.Services.DomainEvents;
using WellaRia.Entities.Project;
using WellaRia.ValueObjects;

namespace WellaRia.DomainEvents.Projects;

public class ProjectItemEditedEvent : IDomainEvent
{
    public ProjectItemEditedEvent(ProjectItemHandle editedProjectItemHandle)
    {
        EditedProjectItemHandle = editedProjectItemHandle;
    }
    public ProjectItemHandle EditedProjectItemHandle { get; }
    public void Publish(IDomainEventPublisher publisher)
        => publisher.PublishEvent(this);
}
