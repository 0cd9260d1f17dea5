/*
 * Keeps raised domain events in a list until ClearDomainEvents empties it.
 */
namespace WellaRia.DomainEvents;

public interface IDomainEventContainer
{
    IReadOnlyList<IDomainEvent> DomainEvents { get; }
    void AddDomainEvent(IDomainEvent domainEvent);
    void ClearDomainEvents();
}
