/*
 * Asks the operating system to open a local file with its associated application, using the main
 * window's launcher, and returns whether that succeeded. A missing main window, a missing file, a
 * declined launch and a caught exception each log a message and return false.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using GUI.Utilities;
using GUI.Views;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;

namespace GUI.Services;

public class FileLauncherService : IFileLauncherService
{
    private readonly MainWindowContainerService _mainWindowContainer;
    private readonly ILogger<FileLauncherService> _logger;

    public FileLauncherService(
        MainWindowContainerService mainWindowContainer,
        ILogger<FileLauncherService> logger)
    {
        _mainWindowContainer = mainWindowContainer;
        _logger = logger;
    }

    
    
    public async Task<bool> OpenFileAsync(string path)
    {
        var mainWindow = _mainWindowContainer.MainWindowInstance;
        if (mainWindow is null)
        {
            _logger.LogWarning("Cannot open '{Path}' because the main window is not available.", path);
            return false;
        }

        // Checked before launching, so a missing file gets its own warning and no launch is
        // attempted.
        if (!File.Exists(path))
        {
            _logger.LogWarning("Cannot open '{Path}' because the file does not exist.", path);
            return false;
        }

        try
        {
            // The launcher call is marshalled onto the UI thread, so this method can be awaited
            // from a background thread.
            var launched = await Dispatcher.UIThread.InvokeAsync(async () =>
            {
                return await mainWindow.Launcher.LaunchFileInfoAsync(new FileInfo(path));
            });

            // False here means the launcher returned normally without opening the file; exceptions
            // are handled by the catch below.
            if (!launched)
            {
                _logger.LogWarning("The operating system declined to open '{Path}'. There is most likely no application registered for this file type.", path);
            }

            return launched;
        }
        catch (Exception ex)
        {
            // Any exception from the launch or the dispatch is logged with its path and turned
            // into a false result.
            _logger.LogError(ex, "Error occurred while opening '{Path}'.", path);
            return false;
        }
    }
}
