/*
 * Payload-free domain event marking that a project was closed; Publish passes it to the publisher.
 */
using Domain.Services.DomainEvents;
using WellaRia.Entities.Project;
using WellaRia.ValueObjects;

namespace WellaRia.DomainEvents.Projects;

public class ProjectClosedEvent : IDomainEvent
{
    public void Publish(IDomainEventPublisher publisher)
        => publisher.PublishEvent(this);
}
