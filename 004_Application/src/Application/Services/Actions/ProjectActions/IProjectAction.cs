using System.Threading.Tasks;

namespace Application.Services.Actions.ProjectActions
{
    /// <summary>
    ///     An action the user starts from the ribbon or a menu.
    /// </summary>
    public interface IProjectAction
    {
        bool CanExecute();

        Task ExecuteAsync();
    }
}
