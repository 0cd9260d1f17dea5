/*
 * Contract for a dialog that asks whether to convert an archive; it can also offer to apply the
 * same answer to the remaining archives.
 */
using System.ComponentModel;

namespace GUI.ViewModels.DialogWindows;

public interface IConvertArchiveDialogWindowViewModel : INotifyPropertyChanged
{
    string TitleText { get; }
    string BodyText { get; }
    bool ShowApplyToRemainingOption { get; }
    bool ApplyToRemainingArchives { get; set; }

    IButtonViewModel ActionButtonViewModel { get; }
    IButtonViewModel CancelButtonViewModel { get; }
}
