/*
 * Copies text to the system clipboard through the top-level window that hosts the main window. If
 * there is no main window, or it has no clipboard, the call does nothing.
 */
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Input.Platform;
using GUI.Utilities;

namespace GUI.Services;

public class ClipboardService : IClipboardService
{
    private readonly MainWindowContainerService _mainWindowContainer;
    
    public ClipboardService(MainWindowContainerService mainWindowContainer)
    {
        _mainWindowContainer = mainWindowContainer;
    }
    
    public async Task SetTextAsync(string text)
    {
        var mainWindow = _mainWindowContainer.MainWindowInstance;
        // A missing main window or top level yields a null clipboard rather than an exception.
        var clipboard = mainWindow is null ? null : TopLevel.GetTopLevel(mainWindow)?.Clipboard;
        if (clipboard is not null)
        {
            await clipboard.SetTextAsync(text);
        }
    }
}
