/*
 * An error dialog model with a fixed title and a long multi-sentence message, built from
 * concatenated string pieces.
 */
using GUI.ViewModels.DialogWindows;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockErrorDialogViewModel : IErrorDialogWindowViewModel
{
    public string Title => "Error Importing Recordings from archive";

    public string Message { get; } =
        "This is a really long exception because exceptions tend to be really long and we dont want it to " +
        "look weird on the dialog." +
        "That would look really bad for the UI if the text was so long that it extended way past the edge of the dialog.";
    /// <summary>
    /// Passes the string Ok as the third argument and null for the other three.
    /// </summary>
    public IButtonViewModel CloseButtonViewModel { get; } = new ButtonViewModel(null, null, "Ok", null);
}
