/*
 * Subscribers register per event type T, and PublishEvent<T> hands an event of that type on.
 */
using WellaRia.DomainEvents;
using WellaRia.Services;

namespace Domain.Services.DomainEvents;

public interface IDomainEventPublisher
{
    void Subscribe<T>(IDomainEventSubscriber<T> subscriber) where T : IDomainEvent;
    void Unsubscribe<T>(IDomainEventSubscriber<T> subscriber) where T : IDomainEvent;
    void PublishEvent<T>(T domainEvent) where T : IDomainEvent;
}
