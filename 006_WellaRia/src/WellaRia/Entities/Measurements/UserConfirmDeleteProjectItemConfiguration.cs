/*
 * Holds a delete-prompt answer; deletion starts unwanted and the prompt starts shown.
 */
namespace WellaRia.Entities.Measurements;

public class UserConfirmDeleteProjectItemConfiguration : IUserConfirmDeleteProjectItemConfiguration
{
    public bool DeleteDesired { get; set; }
    public bool ShowPromptInFuture { get; set; } = true;
}
