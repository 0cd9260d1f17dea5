namespace Application.Services.Actions.ProjectActions
{
    /// <summary>
    ///     Renames the open project.
    /// </summary>
    public interface IEditProjectNameAction : IProjectAction
    {
    }
}
