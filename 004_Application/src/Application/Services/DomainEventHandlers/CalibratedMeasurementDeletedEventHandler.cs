/*
 * Deletes the child sample measurement whenever a calibrated measurement deleted event is
 * published. The handler registers itself with the publisher in its constructor, so creating it is
 * enough to start receiving events. Each event runs in its own unit of work: the handle carried by
 * the event is resolved, the delete operation is applied through the measurement's Accept, and
 * then the unit of work is committed.
 */
using Domain.Services.DomainEvents;
using WellaRia.DomainEvents.Measurements;
using WellaRia.DomainEvents.Projects;
using WellaRia.Entities.Measurements;
using WellaRia.Services;
using WellaRia.Services.ProjectItem;
using Microsoft.Extensions.Logging;
using System;

namespace Application.Services.DomainEventHandlers
{
    public class CalibratedMeasurementDeletedEventHandler : IDomainEventSubscriber<CalibratedMeasurementDeletedEvent>
    {
        private ILogger<CalibratedMeasurementDeletedEventHandler> _logger;
        private WellaRia.Services.Projects.IProjectContext _projectContext;
        private IProjectItemHandleService _projectItemHandleService;
        private IProjectItemOperationFactory _projectItemOperationFactory;

        public CalibratedMeasurementDeletedEventHandler(ILogger<CalibratedMeasurementDeletedEventHandler> logger, WellaRia.Services.Projects.IProjectContext projectContext, IProjectItemHandleService projectItemHandleService, IProjectItemOperationFactory projectItemOperationFactory, IDomainEventPublisher domainEventPublisher)
        {
            _logger = logger;
            _projectContext = projectContext;
            _projectItemHandleService = projectItemHandleService;
            _projectItemOperationFactory = projectItemOperationFactory;

            domainEventPublisher.Subscribe(this);
        }

        public void HandleEvent(CalibratedMeasurementDeletedEvent domainEvent)
        {
            try
            {
                _logger.LogInformation("Deleteting child Sample Measurement in response to Calibrated Measurement being deleted...");
                // The using declaration disposes the unit of work when the try block ends,
                // including when a step fails before Commit.
                using var unitOfWork = _projectContext.CreateUnitOfWork();
                var deleteOperation = _projectItemOperationFactory.CreateDeleteOperation(unitOfWork);
                // The resolved item is cast with as, so a handle that resolves to something other
                // than a Measurement gives null here.
                var sampleMeasurement = _projectItemHandleService.ResolveHandle(domainEvent.ChildSampleMeasurementHandle) as WellaRia.Entities.Measurements.Measurement;
                sampleMeasurement.Accept(deleteOperation);
                unitOfWork.Commit();
                _logger.LogInformation("Child Sample Measurement deleted successfully.");
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the publisher sees no exception and Commit
                // is skipped for that event.
                _logger.LogError(ex, "Error deleting child Sample Measurement in response to Calibrated Measurement being deleted.");
            }
        }
    }
}
