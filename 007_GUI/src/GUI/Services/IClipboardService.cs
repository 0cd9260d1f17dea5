namespace GUI.Services;

/// <summary>
/// Service for accessing the clipboard
/// </summary>
public interface IClipboardService
{
    /// <summary>
    /// Puts the given text on the clipboard
    /// </summary>
    /// <param name="text">Text to copy</param>
    Task SetTextAsync(string text);
}
