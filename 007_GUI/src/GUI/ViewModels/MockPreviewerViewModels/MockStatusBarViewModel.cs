/*
 * A status-bar model preset to busy, with sample saving and last-saved messages. Its setters are
 * plain auto-properties and raise no PropertyChanged.
 */
using GUI.ViewModels.RibbonSection;
using System.ComponentModel;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockStatusBarViewModel : IStatusBarViewModel
{
    public event PropertyChangedEventHandler? PropertyChanged;
    public string StatusMessage { get; set; } = "Saving: Compressing Database...";
    public string LastSavedMessage { get; set; } = "Last Saved: 12/12/2021 12:00:00 PM";
    public bool IsBusy { get; set; } = true;
}
