/*
 * Holds the main window; ShutDown sets IsShuttingDown before closing it, so code reacting to the
 * close can see the flag.
 */
using GUI.Views;
using IdsInfrastructure.Services;

namespace GUI.Utilities;

public class MainWindowContainerService : IGuiProcessService, IProcessService
{
    public MainWindow? MainWindowInstance { get; set; }

    public bool IsShuttingDown { get; private set; }

    public void ShutDown()
    {
        IsShuttingDown = true;
        MainWindowInstance?.Close();
    }
}
