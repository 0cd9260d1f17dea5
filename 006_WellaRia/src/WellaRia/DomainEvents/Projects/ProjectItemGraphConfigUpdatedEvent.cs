/*
 * Domain event announcing a graph config update for a project item. Both values are set through an
 * object initializer.
 */
using Domain.Services.DomainEvents;
using WellaRia.Entities.Project;
using WellaRia.ValueObjects;

namespace WellaRia.DomainEvents.Projects;

public class ProjectItemGraphConfigUpdatedEvent : IDomainEvent
{
    /// <summary>
    /// There is no constructor, so an omitted property keeps its default, such as 0 for
    /// GraphConfigId.
    /// </summary>
    public ProjectItemHandle ProjectItemHandle { get; init; }
    public ulong GraphConfigId { get; init; }
    public void Publish(IDomainEventPublisher publisher)
        => publisher.PublishEvent(this);
}
