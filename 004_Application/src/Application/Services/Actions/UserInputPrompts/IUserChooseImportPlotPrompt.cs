using System.Threading.Tasks;

namespace Application.Services.Actions.UserInputPrompts
{
    /// <summary>
    ///     Asks whether imported recordings go into a new plot or the open one.
    /// </summary>
    public interface IUserChooseImportPlotPrompt
    {
        Task<ImportPlotChoice> PromptUserForImportPlotAsync();
    }
}
