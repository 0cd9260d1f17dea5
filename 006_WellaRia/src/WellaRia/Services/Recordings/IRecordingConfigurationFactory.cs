using WellaRia.Entities.Recordings;

namespace WellaRia.Services.Recordings;

/// <summary>
/// Creates new recording configurations. A configuration defines the name of the recording, and the
/// conditions it was recorded under
/// </summary>
public interface IRecordingConfigurationFactory
{
	/// <summary>
	/// Builds a configuration carrying an existing recording's name and the conditions it was
	/// recorded under.
	/// </summary>
	RecordingConfiguration CreateRecordingConfigurationFromRecording(Recording recording);
}
