/*
 * Builds a new Recording for a project from trace values (pressure, bias, stretch, sample
 * frequency) and recording metadata, deriving the electrolyte type and the pressure sign from the
 * device type string. It registers a creation event on the entity before returning it, so callers
 * receive a recording that already carries that event.
 */
namespace WellaRia.Services.Recordings;

using WellaRia.DomainEvents.Projects;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Projects;
using WellaRia.Entities.Recordings;
using ValmemexCommon.Lannerel.RecordingDetails.RecordingDetailsXmlFormat;
using ValmemexCommon.Lannerel.Vcax;

public class RecordingFactory : IRecordingFactory
{
    public Recording CreateRecording(Project project, TraceInfo traceInfo, RecordingInfo recordingInfo)
    {
        // Plain case-sensitive string comparison: only an exact match of one device name uses the
        // first parser, and every other value, null included, goes to the second.
        ElectrolyteType electrolyteType =
            recordingInfo.DeviceType == "Exoid" ?
            ElectrolyteParsingService.ParseExoid(recordingInfo.ElectrolyteName) :
            ElectrolyteParsingService.ParsePulsoid(recordingInfo.ElectrolyteName);

        // For the device type whose enum name matches, the stored pressure is negated, so 300
        // becomes −300; every other device type keeps the trace value as read.
        int pressureDifferenceToUse =
            recordingInfo.DeviceType == ValmemexCommon.Lannerel.RecordingDetails.RecordingDetailsXmlFormat.DeviceType.EmeraldIschia.ToString() ?
                -traceInfo.RecordingPressure :
                traceInfo.RecordingPressure;

        // Any RecordingInfo type other than Data becomes RecordingType.Calibration, not only
        // explicit calibration entries.
        Recording recording = new Recording
        (
            projectId: project.Id,
            recordingType: recordingInfo.Type == RecordingInfo.RecordingType.Data ? RecordingType.Sample : RecordingType.Calibration,
            electrolyteName: recordingInfo.ElectrolyteName,
            investigationId: recordingInfo.InvestigationId,
            deviceId: recordingInfo.DeviceId,
            deviceType: recordingInfo.DeviceType,
            sampleName: recordingInfo.SampleName,
            calibrationParticleDiameter: recordingInfo.CalibrationParticleDiameter_nm,
            calibrationRawConcentration_pPerMl: recordingInfo.CalibrationRawConcentration_pPerMl,
            dilutionFactor: recordingInfo.DilutionFactor,
            nanoporeId: recordingInfo.NanoporeId,
            recordingPressure: pressureDifferenceToUse,
            recordingBias: traceInfo.RecordingBias,
            recordingStretch: traceInfo.RecordingStretch,
            sampleFrequency_Hz: traceInfo.SampleFrequency_Hz,
            electrolyteType: electrolyteType,
            recordingTimestamp: recordingInfo.RecordingTimestamp
        );

        recording.AddDomainEvent(new ProjectItemCreatedEvent(recording));

        return recording;
    }
}
