/*
 * Contract for choosing one project file from a list of options, then confirming or cancelling.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace GUI.ViewModels.DialogWindows;

public interface ISelectProjectDialogWindowViewModel : INotifyPropertyChanged
{
    IReadOnlyList<ProjectSelectionOption> ProjectOptions { get; }

    ProjectSelectionOption SelectedProject { get; set; }

    IButtonViewModel ConfirmButtonViewModel { get; }
    IButtonViewModel CancelButtonViewModel { get; }
}
