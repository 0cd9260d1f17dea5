/*
 * Domain event announcing a project save, carrying the local save time exactly as passed in,
 * without conversion.
 */
using Domain.Services.DomainEvents;
using WellaRia.Entities.Project;

namespace WellaRia.DomainEvents.Projects;

public class ProjectSavedEvent : IDomainEvent
{
    public ProjectSavedEvent(DateTime saveTimeLocal)
    {
        SaveTimeLocal = saveTimeLocal;
    }
    public DateTime SaveTimeLocal { get; }
    public void Publish(IDomainEventPublisher publisher)
        => publisher.PublishEvent(this);
}
