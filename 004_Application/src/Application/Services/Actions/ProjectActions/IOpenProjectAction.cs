namespace Application.Services.Actions.ProjectActions
{
    /// <summary>
    ///     Opens a project folder: creates a project there, opens the one there or lets the user choose one.
    /// </summary>
    public interface IOpenProjectAction : IProjectAction
    {
    }
}
