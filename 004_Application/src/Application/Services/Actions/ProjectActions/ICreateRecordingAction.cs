using System.Threading;
using ValmemexCommon.Lannerel.Vcax;

namespace Application.Services.Actions.ProjectActions
{
    /// <summary>
    ///     Creates a recording in the open project from the raw contents of an archived recording.
    /// </summary>
    public interface ICreateRecordingAction
    {
        RecordingCreation CreateRecording(IRawRecordingContents rawRecordingContents,
            bool checkForDuplicates, int importSession, CancellationToken cancellationToken);
    }
}
