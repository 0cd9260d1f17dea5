/*
 * Builds a trace processing service for a recording. It creates a new shared recording object,
 * passes it to both a trace analysis service and a trace processor, then wraps the processor with
 * the domain event publisher and a project item handle for the recording. Only three device types
 * are accepted, and any other throws.
 */
using WellaRia.Services.ProjectItem;
using WellaRia.Services.TraceAnalysis;
using System;
using Domain.Services.DomainEvents;
using WellaRia.Entities.Recordings;
using ValmemexCommon.Lannerel.Vcax;
using WelraVel.TraceAnalysis;

namespace IdsInfrastructure.Services.TraceAnalysis
{
    public class TraceProcessingServiceFactory : ITraceProcessingServiceFactory
    {
        public TraceProcessingServiceFactory(IDomainEventPublisher domainEventPublisher,
            IProjectItemHandleService projectItemHandleService,
            TraceAnalysisServiceFactory traceAnalysisServiceFactory,
            IBlockadeFactory blockadeFactory)
        {
            _domainEventPublisher = domainEventPublisher;
            _projectItemHandleService = projectItemHandleService;
            _traceAnalysisServiceFactory = traceAnalysisServiceFactory;
            _blockadeFactory = blockadeFactory;
        }

        public ITraceProcessingService CreateTraceProcessingService(RecordingInfo recordingInfo, TraceInfo traceInfo, Recording recording)
        {
            switch (recordingInfo.DeviceType)
            {
                // The three accepted device type names share one construction path, matched by
                // exact, case-sensitive string comparison.
                case "Exoid":
                case "NPS":
                case "Pulsoid":
                    // The analysis service and the processor receive this same instance, and each
                    // call makes its own, so services from separate calls never share it.
                    var recordingCommon = new WelraVel.Recording.RecordingCommon();

                    var traceAnalysisService = _traceAnalysisServiceFactory.CreateTraceAnalysisService(recordingCommon,
                        traceInfo.SampleFrequency_Hz, recordingInfo.DeviceType);
                    var traceProcessor = new TraceProcessor(_blockadeFactory, traceAnalysisService,
                        recordingCommon, recording.Id);
                    return new TraceProcessingService(_domainEventPublisher, traceProcessor,
                        _projectItemHandleService.CreateHandle(recording));
            }

            // Any device type not listed above ends here, including null, which makes the message
            // begin with a space.
            throw new ArgumentException($"{recordingInfo.DeviceType} device type not supported");
        }

        private IDomainEventPublisher _domainEventPublisher;
        private IProjectItemHandleService _projectItemHandleService;
        private TraceAnalysisServiceFactory _traceAnalysisServiceFactory;
        private IBlockadeFactory _blockadeFactory;
    }
}
