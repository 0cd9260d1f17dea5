namespace Application.Services.Actions.ProjectActions
{
    /// <summary>
    ///     How the creation of a recording ended (see <see cref="RecordingCreation"/>).
    /// </summary>
    public enum RecordingCreationResult
    {
        Created,
        SkippedAsDuplicate,
        Cancelled
    }
}
