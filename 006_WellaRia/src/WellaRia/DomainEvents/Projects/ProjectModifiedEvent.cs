/*
 * Domain event announcing a project modification, carrying the local modification time exactly as
 * passed in, without conversion.
 */
using Domain.Services.DomainEvents;
using WellaRia.Entities.Project;

namespace WellaRia.DomainEvents.Projects;

public class ProjectModifiedEvent : IDomainEvent
{
    public ProjectModifiedEvent(DateTime modifiedTimeLocal)
    {
        ModifiedTimeLocal = modifiedTimeLocal;
    }
    public DateTime ModifiedTimeLocal { get; }
    public void Publish(IDomainEventPublisher publisher)
        => publisher.PublishEvent(this);
}
