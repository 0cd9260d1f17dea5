using WellaRia.Entities.Projects;
using WellaRia.Entities.Recordings;
using ValmemexCommon.Lannerel.Vcax;

namespace WellaRia.Services.Recordings;

/// <summary>
/// A factory for creating new recordings
/// </summary>
public interface IRecordingFactory
{
	/// <summary>
	/// Creates a new unsaved recording for the calling experiment. Be sure to call Dispose when finished.
	/// </summary>
	/// <param name="project">The project which will own teh recording</param>
	/// <param name="recordingInfo">Metadata about the recording, obtained from the IDF</param>
	Recording CreateRecording(Project project, TraceInfo traceInfo, RecordingInfo recordingInfo);
}
