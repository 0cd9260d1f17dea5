/*
 * Settable status text, last-saved text and busy flag for the status bar.
 */
using System.ComponentModel;

namespace GUI.ViewModels.RibbonSection;

public interface IStatusBarViewModel : INotifyPropertyChanged
{
    public string StatusMessage { get; set; }
    public string LastSavedMessage { get; set; }
    public bool IsBusy { get; set; }
}
