using System.Threading.Tasks;
using IdsInfrastructure.Services.Widget;

namespace Application.Services.Actions.WidgetActions
{
    /// <summary>
    ///     Lets the user rename the title of a plot.
    /// </summary>
    public interface IRenamePlotTitleAction
    {
        Task ExecuteAsync(IGraphWidgetContext graphWidgetContext);
    }
}
