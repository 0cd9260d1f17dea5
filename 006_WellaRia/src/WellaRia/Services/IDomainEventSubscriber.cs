/*
 * A non-generic marker plus a generic handler for one domain-event type.
 */
using WellaRia.DomainEvents;

namespace WellaRia.Services;

public interface IDomainEventSubscriber
{
}

public interface IDomainEventSubscriber<T> : IDomainEventSubscriber where T : IDomainEvent
{
    void HandleEvent(T domainEvent);
}
