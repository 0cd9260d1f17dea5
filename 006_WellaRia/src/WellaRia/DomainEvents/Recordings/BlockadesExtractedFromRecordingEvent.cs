/*
 * Domain event announcing that blockades were extracted from a recording. The recording's handle
 * is exposed as RecordingProjectItemHandler, and Publish passes the event to the publisher.
 */
using Domain.Services.DomainEvents;
using WellaRia.Entities.Project;
using WellaRia.ValueObjects;

namespace WellaRia.DomainEvents.Recordings;

public class BlockadesExtractedFromRecordingEvent : IDomainEvent
{
    public BlockadesExtractedFromRecordingEvent(ProjectItemHandle recordingProjectItemHandle)
    {
        RecordingProjectItemHandler = recordingProjectItemHandle;
    }
    public ProjectItemHandle RecordingProjectItemHandler { get; }
    public void Publish(IDomainEventPublisher publisher)
        => publisher.PublishEvent(this);
}
