/*
 * Fixed data for a delete confirmation dialog about one named item, so a preview can render it
 * without services. It describes a single item with no item list, and offers the option to stop
 * asking in future.
 */
using GUI.ViewModels.DialogWindows;

namespace GUI.ViewModels.MockPreviewerViewModels.DialogWindows;

public class MockConfirmDeleteProjectItemDialogWindowViewModel : IConfirmDeleteProjectItemDialogWindowViewModel
{
    public bool HasItemList => false;
    public bool ShowPromptInFuture { get; set; }

    public string TitleText => "Confirm Delete";
    /// <summary>
    /// A fixed string, so setting ItemName does not change this text.
    /// </summary>
    public string BodyText => "Would you like to delete item \"Si35_M5_CPN100_-600Pa_200mV\"?";
    public string ItemName { get; set; } = "Si35_M5_CPN100_-600Pa_200mV";
    public string ItemListText => string.Empty;
    public bool CanSuppressPrompt => true;
    public IButtonViewModel ActionButtonViewModel { get; } = new ButtonViewModel(null, null, "Delete", null);
    public IButtonViewModel CancelButtonViewModel { get; } = new ButtonViewModel(null, null, "Cancel", null);
}
