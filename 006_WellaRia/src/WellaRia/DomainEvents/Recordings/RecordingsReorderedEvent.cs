/*
 * Domain event announcing that recordings were reordered. It names a RecordingType instead of a
 * single item handle.
 */
using Domain.Services.DomainEvents;
using WellaRia.Entities.Project;
using WellaRia.ValueObjects;

namespace WellaRia.DomainEvents.Recordings;

public class RecordingsReorderedEvent : IDomainEvent
{
    public RecordingsReorderedEvent(RecordingType recordingType)
    {
        RecordingType = recordingType;
    }
    public RecordingType RecordingType { get; }
    public void Publish(IDomainEventPublisher publisher)
        => publisher.PublishEvent(this);
}
