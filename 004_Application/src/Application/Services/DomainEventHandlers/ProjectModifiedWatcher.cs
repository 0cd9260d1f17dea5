/*
 * Keeps the project's last-modified time current and announces each change. The constructor
 * subscribes to eight kinds of project change events, and every handler does the same thing. On
 * each event, a unit of work stamps the project with the current local time and commits. A
 * ProjectModifiedEvent is then published through the same publisher.
 */
using Domain.Services.DomainEvents;
using WellaRia.DomainEvents.Measurements;
using WellaRia.DomainEvents.Projects;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Project;
using WellaRia.Services;
using WellaRia.Services.Repositories;
using System;

namespace Application.Services.DomainEventHandlers
{
    public class ProjectModifiedWatcher : IDomainEventSubscriber<ProjectItemCreatedEvent>, 
                                   IDomainEventSubscriber<MeasurementSubsetFilterUpdatedEvent>,
                                   IDomainEventSubscriber<ProjectItemDeletedEvent>,
                                   IDomainEventSubscriber<ProjectItemEditedEvent>,
                                   IDomainEventSubscriber<ProjectItemGraphConfigUpdatedEvent>,
                                   IDomainEventSubscriber<CalibratedMeasurementFilterUpdatedEvent>,
                                   IDomainEventSubscriber<RecordingFilterUpdatedEvent>,
                                   IDomainEventSubscriber<RecordingsReorderedEvent>
    {
        private WellaRia.Services.Projects.IProjectContext _projectContext;
        private IDomainEventPublisher _domainEventPublisher;

        /// <summary>
        /// Each Subscribe call names its event type explicitly. Adding a new event type needs both
        /// an interface entry on the class and a matching Subscribe line here.
        /// </summary>
        public ProjectModifiedWatcher(WellaRia.Services.Projects.IProjectContext projectContext, IDomainEventPublisher domainEventPublisher)
        {
            _domainEventPublisher = domainEventPublisher;
            _projectContext = projectContext;
            domainEventPublisher.Subscribe<ProjectItemCreatedEvent>(this);
            domainEventPublisher.Subscribe<MeasurementSubsetFilterUpdatedEvent>(this);
            domainEventPublisher.Subscribe<ProjectItemDeletedEvent>(this);
            domainEventPublisher.Subscribe<ProjectItemEditedEvent>(this);
            domainEventPublisher.Subscribe<ProjectItemGraphConfigUpdatedEvent>(this);
            domainEventPublisher.Subscribe<CalibratedMeasurementFilterUpdatedEvent>(this);
            domainEventPublisher.Subscribe<RecordingFilterUpdatedEvent>(this);
            domainEventPublisher.Subscribe<RecordingsReorderedEvent>(this);
        }


        /// <summary>
        /// The event payloads are not read; only the fact that a change happened is used.
        /// </summary>
        public void HandleEvent(ProjectItemCreatedEvent domainEvent)
        {
            _updateLastModifiedTimestamp();
        }
        public void HandleEvent(MeasurementSubsetFilterUpdatedEvent domainEvent)
        {
            _updateLastModifiedTimestamp();
        }
        public void HandleEvent(ProjectItemDeletedEvent domainEvent)
        {
            _updateLastModifiedTimestamp();
        }
        public void HandleEvent(ProjectItemEditedEvent domainEvent)
        {
            _updateLastModifiedTimestamp();
        }
        public void HandleEvent(ProjectItemGraphConfigUpdatedEvent domainEvent)
        {
            _updateLastModifiedTimestamp();
        }
        public void HandleEvent(CalibratedMeasurementFilterUpdatedEvent domainEvent)
        {
            _updateLastModifiedTimestamp();
        }
        public void HandleEvent(RecordingFilterUpdatedEvent domainEvent)
        {
            _updateLastModifiedTimestamp();
        }
        public void HandleEvent(RecordingsReorderedEvent domainEvent)
        {
            _updateLastModifiedTimestamp();
        }









        /// <summary>
        /// Each event gets its own unit of work, so a burst of change events produces one commit
        /// per event.
        /// </summary>
        private void _updateLastModifiedTimestamp()
        {
            using var unitOfWork = _projectContext.CreateUnitOfWork();
            unitOfWork.ProjectRepository.GetProject().UpdateLastModifiedTime(DateTime.Now);
            // Commit comes before publishing, so handlers of ProjectModifiedEvent see the stored
            // time. The published time comes from a second DateTime.Now call, so it can differ
            // slightly from the stored one.
            unitOfWork.Commit();

            // ProjectModifiedEvent is not one of the subscribed types, so publishing it does not
            // call back into this class.
            _domainEventPublisher.PublishEvent(new ProjectModifiedEvent(DateTime.Now));
        }
    }
}
