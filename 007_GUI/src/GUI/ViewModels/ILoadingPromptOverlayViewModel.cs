using System.ComponentModel;
using GUI.ViewModels.DialogWindows;
using System.Threading;

namespace GUI.ViewModels;

/// <summary>
/// Interface for overlay when the gui is performing longer tasks
/// </summary>
public interface ILoadingPromptOverlayViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Whether the loading prompt overlay is open or not
    /// </summary>
    bool IsOpen { get; }

    /// <summary>
    /// Gets the data-representation of the loading prompt that is shown on screen
    /// </summary>
    ILoadingPromptDialogWindowViewModel LoadingPrompt { get; }

    /// <summary>
    /// Opens the loading prompt overlay with the given prompt
    /// </summary>
    /// <param name="loadingPrompt">Text to display in loading prompt box</param>
    void Open(string loadingPrompt);

    /// <summary>
    /// Closes the overlay along with the prompt, if one is open
    /// </summary>
    void Close();

    /// <summary>
    /// Sets the prompt text to the given string
    /// </summary>
    /// <param name="loadingPrompt">String to set prompt too</param>
    void SetText(string loadingPrompt);

    /// <summary>
    /// Allows the user to cancel an about to be closed loading prompt
    /// </summary>
    /// <param name="cancellation">The token source to allow cancellation with</param>
    void AllowCancellation(CancellationTokenSource cancellation);
}
