using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Projects;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectItemActions;

/// <summary>
///     Moves a recording so that it sits immediately before or after another recording in its Recordings
///     section, and records the <see cref="RecordingsReorderedEvent"/> so the new order is persisted.
/// </summary>
public class ReorderRecordingAction : IReorderRecordingAction
{
    private readonly IProjectContext _projectContext;
    private readonly IErrorDialogWindowService _errorDialog;
    private readonly ILogger<ReorderRecordingAction> _logger;

    /// <summary>
    ///     Constructs a new <see cref="ReorderRecordingAction" /> instance.
    /// </summary>
    /// <param name="projectContext">
    ///     The project context used to create unit of works.
    /// </param>
    /// <param name="errorDialog">
    ///     The dialog used to show failures to the user.
    /// </param>
    /// <param name="logger">
    ///     The logger used to record this action.
    /// </param>
    public ReorderRecordingAction(
        IProjectContext projectContext,
        IErrorDialogWindowService errorDialog,
        ILogger<ReorderRecordingAction> logger)
    {
        _projectContext = projectContext;
        _errorDialog = errorDialog;
        _logger = logger;
    }

    /// <summary>
    ///     Moves the recording identified by <paramref name="recordingHandle" /> to just before or just after
    ///     the recording identified by <paramref name="targetRecordingHandle" />, commits the change, and
    ///     raises <see cref="RecordingsReorderedEvent" /> for the recording's Recordings section.
    /// </summary>
    /// <param name="recordingHandle">
    ///     The handle of the recording to move.
    /// </param>
    /// <param name="targetRecordingHandle">
    ///     The handle of the recording the moved recording is positioned relative to.
    /// </param>
    /// <param name="placeAfterTarget">
    ///     True to place the moved recording immediately after the target; false to place it immediately
    ///     before.
    /// </param>
    public async Task ExecuteAsync(
        ProjectItemHandle recordingHandle,
        ProjectItemHandle targetRecordingHandle,
        bool placeAfterTarget)
    {
        try
        {
            // Loading, recomputing and committing run off the calling thread; exceptions thrown
            // inside surface at the await and reach the catch below.
            await Task.Run(() =>
            {
                // The handles identify the same recording - there is nothing to reorder.
                if (recordingHandle.Equals(targetRecordingHandle))
                {
                    return;
                }

                // Opened only after the equality check, so a no-op move does not create a unit of
                // work.
                using var uow = _projectContext.CreateUnitOfWork();

                var recording = uow.RecordingRepository.Find(recordingHandle.ProjectItemId);
                var targetRecording =
                    uow.RecordingRepository.Find(targetRecordingHandle.ProjectItemId);

                // Either recording can have been removed since the tree was last loaded - without
                // both of them, there is nothing to reorder.
                if (recording is null || targetRecording is null)
                {
                    _logger.LogInformation(
                        "Recordings were not reordered: one of them no longer exists.");

                    return;
                }

                var recordingType = recording.RecordingType;
                // The section is chosen by the moved recording's type, and only recordings
                // returned by these queries can be reordered.
                var inSameSection = recordingType == RecordingType.Sample
                    ? uow.RecordingRepository.GetAllOrphanSampleRecordings().ToList()
                    : uow.RecordingRepository.GetAllOrphanCalibrationRecordings().ToList();

                // SingleOrDefault throws if the same id appears twice in the section.
                var movedRecording = inSameSection.SingleOrDefault(r => r.Id.Equals(recordingHandle.ProjectItemId));
                var recordingAtTarget = inSameSection.SingleOrDefault(r => r.Id.Equals(targetRecordingHandle.ProjectItemId));

                // True when the target has the other type or either recording is missing from the
                // section query; the exception reaches the error dialog.
                if (movedRecording is null || recordingAtTarget is null)
                {
                    throw new InvalidOperationException(
                        "Recordings can only be reordered within the same Recordings section.");
                }

                // Recompute the whole section's positions with the moved recording repositioned.
                // Every recording in the section is updated so no stale positions are left behind.
                inSameSection.Remove(movedRecording);
                // The index is taken after the removal. Example: [A, B, C, D], moving A after C:
                // removal gives [B, C, D], C is at 1, and inserting at 2 gives [B, C, A, D].
                var targetIndex = inSameSection.IndexOf(recordingAtTarget);
                inSameSection.Insert(placeAfterTarget ? targetIndex + 1 : targetIndex, movedRecording);

                // Positions are rewritten as 0 to Count - 1, with no gaps or duplicates.
                for (var index = 0; index < inSameSection.Count; index++)
                {
                    inSameSection[index].SetDisplayOrder(index);
                }

                // Added before Commit so the event is part of the committed change; it carries the
                // type to identify the section.
                movedRecording.AddDomainEvent(new RecordingsReorderedEvent(recordingType));
                uow.Commit();
            });
        }
        catch (Exception ex)
        {
            // Not rethrown: the caller's await completes normally after the dialog.
            _logger.LogError(ex, "Error reordering recordings.");
            await _errorDialog.OpenDialogWindowAsync("Error Reordering Recordings", ex);
        }
    }
}
