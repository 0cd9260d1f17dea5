using WellaRia.Entities.Recordings;

namespace Application.Services.Actions.ProjectActions
{
    /// <summary>
    ///     Result of creating a recording. The <paramref name="Recording"/> property is populated only when the
    ///     result is <see cref="RecordingCreationResult.Created"/>; in other cases the caller should not call
    ///     any methods on the <paramref name="Recording"/> property.
    ///     Equality is by value, so two instances with the same fields are equal - this lets us compare results
    ///     (e.g. <c>result == RecordingCreation.SkippedAsDuplicate</c>).
    /// </summary>
    /// <param name="Result">The result of the recording creation process.</param>
    /// <param name="Recording">The recording that was created, or null if the result was anything other than <see cref="RecordingCreationResult.Created"/>.</param>
    public sealed record RecordingCreation(RecordingCreationResult Result, Recording? Recording)
    {
        /// <summary>
        ///     The recording already exists in the project and the import process has decided to skip it.
        /// </summary>
        public static readonly RecordingCreation SkippedAsDuplicate = new(RecordingCreationResult.SkippedAsDuplicate, null);

        /// <summary>
        ///     The operation was cancelled before the recording could be created.
        /// </summary>
        public static readonly RecordingCreation Cancelled = new(RecordingCreationResult.Cancelled, null);

        /// <summary>
        ///     Helper for the success case.
        /// </summary>
        public static RecordingCreation Created(Recording recording) => new(RecordingCreationResult.Created, recording);
    }
}
