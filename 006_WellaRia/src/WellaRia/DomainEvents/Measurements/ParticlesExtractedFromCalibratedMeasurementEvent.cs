/*
 * Domain event announcing that particles were extracted from a calibrated measurement; it holds
 * that measurement's handle and passes itself to the publisher's PublishEvent.
 */
using Domain.Services.DomainEvents;
using WellaRia.Entities.Project;
using WellaRia.ValueObjects;

namespace WellaRia.DomainEvents.Measurements;
public class ParticlesExtractedFromCalibratedMeasurementEvent : IDomainEvent
{
    public ParticlesExtractedFromCalibratedMeasurementEvent(ProjectItemHandle projectItemHandle)
    {
        CalibratedMeasurementProjectItemHandle = projectItemHandle;
    }
    public ProjectItemHandle CalibratedMeasurementProjectItemHandle { get; }
    public void Publish(IDomainEventPublisher publisher)
        => publisher.PublishEvent(this);
}
