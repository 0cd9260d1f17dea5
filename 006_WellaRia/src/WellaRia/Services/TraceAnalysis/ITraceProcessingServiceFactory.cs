/*
 * Creates a trace processing service for one recording, using its recording info and trace info.
 */
using WellaRia.Entities.Recordings;
using ValmemexCommon.Lannerel.Vcax;

namespace WellaRia.Services.TraceAnalysis;

public interface ITraceProcessingServiceFactory
{
	ITraceProcessingService CreateTraceProcessingService(RecordingInfo recordingInfo, TraceInfo traceInfo, Recording recording);
}
