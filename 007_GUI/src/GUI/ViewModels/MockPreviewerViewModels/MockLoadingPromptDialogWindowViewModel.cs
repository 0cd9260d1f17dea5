/*
 * A loading prompt model that always reports CanCancel as true, shows a long fixed prompt and
 * offers a Cancel button. SetPrompt, AllowCancellation and MarkCancelling return without changing
 * anything. The PropertyChanged accessors discard every handler, so a bound view never sees an
 * update.
 */
using GUI.ViewModels.DialogWindows;
using System.ComponentModel;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockLoadingPromptDialogWindowViewModel : ILoadingPromptDialogWindowViewModel
{
    public bool CanCancel => true;
    public string? LoadingPrompt { get; set; } =
        "This is a really long string because project items tend to be really long and we dont want it to " +
        "look weird on the dialog." +
        "That would look really bad for the UI if the text was so long that it extended way past the edge of the dialog.";
    public IButtonViewModel? CancelButton { get; } = new MockButtonViewModel(null, "Cancel");
    public void SetPrompt(string newPrompt) {}
    public void AllowCancellation(IButtonViewModel cancelButton) {}
    public void MarkCancelling() {}
    public event PropertyChangedEventHandler? PropertyChanged
    {
        add { }
        remove { }
    }
}
