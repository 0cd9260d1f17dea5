/*
 * Domain event announcing that trace sample batches were extracted from a recording; it carries
 * the recording's handle and passes itself to the publisher.
 */
using Domain.Services.DomainEvents;
using WellaRia.Entities.Project;
using WellaRia.ValueObjects;

namespace WellaRia.DomainEvents.Recordings;

public class TraceSampleBatchesExtractedFromRecordingEvent : IDomainEvent
{
    public TraceSampleBatchesExtractedFromRecordingEvent(ProjectItemHandle recordingProjectItemHandle)
    {
        RecordingProjectItemHandle = recordingProjectItemHandle;
    }
    public ProjectItemHandle RecordingProjectItemHandle { get; }
    public void Publish(IDomainEventPublisher publisher)
        => publisher.PublishEvent(this);
}
