using IdsInfrastructure.Services.Tabs;
using IdsInfrastructure.Services.Widget;
using WellaRia.ValueObjects;

namespace Application.Services.Actions.ProjectItemActions
{
    /// <summary>
    ///     Shows a widget for a project item in a tab of the main section.
    /// </summary>
    public interface IWidgetDisplayService
    {
        ITabContext DisplayWidget(IWidgetContext widgetContext, ProjectItemHandle projectItemHandle);
    }
}
