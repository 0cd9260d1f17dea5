/*
 * Each event publishes itself through the publisher it is given.
 */
using Domain.Services.DomainEvents;

namespace WellaRia.DomainEvents;

public interface IDomainEvent
{
    void Publish(IDomainEventPublisher publisher);
}
