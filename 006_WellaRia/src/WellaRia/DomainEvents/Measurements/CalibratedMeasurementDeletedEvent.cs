/*
 * Domain event announcing that a calibrated measurement was deleted. It carries the handles of
 * both the calibrated measurement and its child sample measurement, stored exactly as given, and
 * Publish passes itself to the publisher's PublishEvent.
 */
using Domain.Services.DomainEvents;
using WellaRia.Entities.Project;
using WellaRia.ValueObjects;

namespace WellaRia.DomainEvents.Measurements;

public class CalibratedMeasurementDeletedEvent : IDomainEvent
{
    /// <summary>
    /// Argument order is the calibrated handle first, then the child sample handle; swapping them
    /// at a call site would still compile.
    /// </summary>
    public CalibratedMeasurementDeletedEvent(ProjectItemHandle calibratedMeasurementHandle, ProjectItemHandle childSampleMeasurementHandle)
    {
        ChildSampleMeasurementHandle = childSampleMeasurementHandle;
        CalibratedMeasurementHandle = calibratedMeasurementHandle;
    }

    public ProjectItemHandle CalibratedMeasurementHandle { get; private set; }
    public ProjectItemHandle ChildSampleMeasurementHandle { get; private set; }
    public void Publish(IDomainEventPublisher publisher)
        => publisher.PublishEvent(this);
}
