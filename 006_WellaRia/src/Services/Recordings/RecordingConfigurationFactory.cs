namespace WellaRia.Services.Recordings;

using WellaRia.Entities.Recordings;

public class RecordingConfigurationFactory : IRecordingConfigurationFactory
{
    public RecordingConfiguration CreateRecordingConfigurationFromRecording(Recording recording)
    {
        return new RecordingConfiguration
        (
            investigationId: recording.InvestigationId,
            sampleName: recording.SampleName,
            nanoporeId: recording.NanoporeId,
            recordingType: recording.RecordingType,
            dilutionFactor: recording.DilutionFactor,
            electrolyteType: recording.ElectrolyteType,
            electrolyteName: recording.ElectrolyteName,
            calibrationParticleDiameter_nm: recording.CalibrationParticleDiameter_nm,
            calibrationRawConcentration_pPerMl: recording.CalibrationRawConcentration_pPerMl,
            deviceType: recording.DeviceType
        );
    }
}
