namespace WellaRia.Entities.Measurements;

/// <summary>
/// The user's answer to a delete confirmation, and whether to ask again next time.
/// </summary>
public interface IUserConfirmDeleteProjectItemConfiguration
{
    /// <summary>
    /// Both are settable so the dialog can write the user's answers back.
    /// </summary>
    bool DeleteDesired { get; set; }
    bool ShowPromptInFuture { get; set; }
}
