/*
 * Maps the fields of an existing Recording one by one onto a new RecordingConfiguration, with no
 * validation or conversion.
 */
namespace WellaRia.Services.Recordings;

using WellaRia.Entities.Recordings;

public class RecordingConfigurationFactory : IRecordingConfigurationFactory
{
    public RecordingConfiguration CreateRecordingConfigurationFromRecording(Recording recording)
    {
        // Some names differ between the two types: the sample name becomes the recording name, and
        // the calibration particle diameter in nm is passed as calibrationParticleSize.
        return new RecordingConfiguration
        (
            investigationId: recording.InvestigationId,
            recordingName: recording.SampleName,
            nanoporeId: recording.NanoporeId,
            recordingType: recording.RecordingType,
            dilutionFactor: recording.DilutionFactor,
            electrolyteType: recording.ElectrolyteType,
            customElectrolyteName: recording.ElectrolyteName,
            calibrationParticleSize: recording.CalibrationParticleDiameter_nm,
            calibrationParticleConcentration_pPerMl: recording.CalibrationRawConcentration_pPerMl,
            deviceType: recording.DeviceType
        );
    }
}
