namespace Application.Services.Actions.ProjectActions;

/// <summary>
/// Executable action to create and open a project.
/// </summary>
public interface ICreateAndOpenProjectAction : IProjectAction
{
    /// <summary>
    /// The event is nullable because no handler need be attached, so check it before invoking.
    /// </summary>
    event EventHandler? ProjectCreated;
}
