using System.Threading.Tasks;
using IdsInfrastructure.Services;

namespace Application.Services.Actions.ProjectActions
{
    /// <summary>
    ///     Closes the program, asking first to save unsaved changes.
    /// </summary>
    public interface ICloseProgramAction
    {
        Task HandleClosing(IProcessService mainProcessService);
    }
}
