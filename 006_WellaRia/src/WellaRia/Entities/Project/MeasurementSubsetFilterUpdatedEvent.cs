/*
 * Domain event announcing that a measurement subset's filter was updated. It identifies the subset
 * by its raw ulong id instead of a project item handle.
 */
using Domain.Services.DomainEvents;
using WellaRia.DomainEvents;
using WellaRia.ValueObjects;

namespace WellaRia.Entities.Project;

public class MeasurementSubsetFilterUpdatedEvent : IDomainEvent
{
    public MeasurementSubsetFilterUpdatedEvent(ulong measurementSubsetId)
    {
        MeasurementSubsetId = measurementSubsetId;
    }
    public ulong MeasurementSubsetId { get; }
    public void Publish(IDomainEventPublisher publisher)
        => publisher.PublishEvent(this);
}
