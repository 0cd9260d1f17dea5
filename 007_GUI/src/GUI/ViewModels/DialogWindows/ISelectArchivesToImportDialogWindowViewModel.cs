/*
 * Contract for choosing which archives to import: SelectedCount counts the ticked options and
 * AllSelected toggles the whole list.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace GUI.ViewModels.DialogWindows;

public interface ISelectArchivesToImportDialogWindowViewModel : INotifyPropertyChanged
{
    IReadOnlyList<ArchiveSelectionOption> Archives { get; }
    int SelectedCount { get; }
    bool AllSelected { get; set; }

    IButtonViewModel ImportButtonViewModel { get; }
    IButtonViewModel SkipButtonViewModel { get; }
}
