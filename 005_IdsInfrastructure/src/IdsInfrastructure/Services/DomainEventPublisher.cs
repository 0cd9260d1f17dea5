/*
 * Routes domain events to subscribers registered under an event type, keyed by the static type T
 * used at the call rather than the event's runtime type. Subscribe and Unsubscribe edit one shared
 * dictionary under a single lock. PublishEvent copies the matching list under that lock and then
 * calls the handlers outside it, so a handler may subscribe or unsubscribe without altering the
 * list being iterated.
 */
using WellaRia.DomainEvents;
using WellaRia.Services;

namespace IdsInfrastructure.Services;

public class DomainEventPublisher : Domain.Services.DomainEvents.IDomainEventPublisher
{
    private Dictionary<Type, List<IDomainEventSubscriber>> _subscribers = new Dictionary<Type, List<IDomainEventSubscriber>>();
    private object _lock = new object();
  
    public void Subscribe<T>(IDomainEventSubscriber<T> subscriber) where T : IDomainEvent
    {
        lock (_lock)
        {
            if (!_subscribers.ContainsKey(typeof(T)))
            {
                _subscribers.Add(typeof(T), new List<IDomainEventSubscriber>());
            }

            if (!_subscribers[typeof(T)].Contains(subscriber))
            {
                _subscribers[typeof(T)].Add(subscriber);
            }
        }
    }

    public void Unsubscribe<T>(IDomainEventSubscriber<T> subscriber) where T : IDomainEvent
    {
        lock (_lock)
        {
            if (_subscribers.ContainsKey(typeof(T)) && _subscribers[typeof(T)].Contains(subscriber))
            {
                _subscribers[typeof(T)].Remove(subscriber);
            }
        }
    }

    public void PublishEvent<T>(T domainEvent) where T : IDomainEvent
    {
        List<IDomainEventSubscriber<T>>? subscribers = null;
        lock(_lock)
        {
            subscribers = _subscribers.GetValueOrDefault(typeof(T))?.Cast<IDomainEventSubscriber<T>>().ToList();
        }
        
        if (subscribers is null)
            return;

        // A throwing handler does not stop the rest; failures are rethrown together after every
        // handler has run.
        ExceptionTolerantLoop.ForEach(subscribers, subscriber => subscriber.HandleEvent(domainEvent));
    }
}
