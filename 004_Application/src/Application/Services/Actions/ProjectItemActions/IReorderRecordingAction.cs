using System.Threading.Tasks;
using WellaRia.ValueObjects;

namespace Application.Services.Actions.ProjectItemActions
{
    /// <summary>
    ///     Moves a recording to just before or just after another one in its Recordings section.
    /// </summary>
    public interface IReorderRecordingAction
    {
        Task ExecuteAsync(ProjectItemHandle recordingHandle, ProjectItemHandle targetRecordingHandle,
            bool placeAfterTarget);
    }
}
