/*
 * Domain event announcing that the filter of a calibrated measurement was updated; it carries only
 * that measurement's handle and passes itself to the publisher's PublishEvent.
 */
using Domain.Services.DomainEvents;
using WellaRia.Entities.Project;
using WellaRia.ValueObjects;

namespace WellaRia.DomainEvents.Measurements;

public class CalibratedMeasurementFilterUpdatedEvent : IDomainEvent
{
    public CalibratedMeasurementFilterUpdatedEvent(ProjectItemHandle calibratedMeasurementHandle)
    {
        CalibratedMeasurementHandle = calibratedMeasurementHandle;
    }
    public ProjectItemHandle CalibratedMeasurementHandle { get; }
    public void Publish(IDomainEventPublisher publisher)
        => publisher.PublishEvent(this);
}
