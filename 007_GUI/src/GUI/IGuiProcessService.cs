using GUI.Views;
using IdsInfrastructure.Services;

namespace GUI;

/// <summary>
/// Process service with access to the main window
/// </summary>
public interface IGuiProcessService : IProcessService
{
    /// <summary>
    /// Gets/Sets the main window instance
    /// </summary>
    MainWindow MainWindowInstance { get; set; }
}
