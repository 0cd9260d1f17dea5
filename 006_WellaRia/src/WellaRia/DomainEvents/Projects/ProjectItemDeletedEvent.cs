/*
 * Domain event announcing that a project item was deleted, optionally naming the handle of another
 * item it was deleted with; Publish passes it to the publisher.
 */
using Domain.Services.DomainEvents;
using WellaRia.ValueObjects;

namespace WellaRia.DomainEvents.Projects;

public class ProjectItemDeletedEvent : IDomainEvent
{
    /// <summary>
    /// The second handle defaults to null, so callers deleting a lone item can leave it out.
    /// </summary>
    public ProjectItemDeletedEvent(ProjectItemHandle deletedProjectItemHandle, ProjectItemHandle? deletedWithProjectItemHandle = null)
    {
        DeletedProjectItemHandle = deletedProjectItemHandle;
        DeletedWithProjectItemHandle = deletedWithProjectItemHandle;
    }
    public ProjectItemHandle DeletedProjectItemHandle { get; }
    public ProjectItemHandle? DeletedWithProjectItemHandle { get; }
    public void Publish(IDomainEventPublisher publisher)
        => publisher.PublishEvent(this);
}
