/*
 * Preview values for the recover-last-project dialog: a placeholder project name and two settable
 * buttons built with null arguments apart from their caption strings.
 */
using ReactiveUI;
using GUI.ViewModels.DialogWindows;

namespace GUI.ViewModels.MockPreviewerViewModels.DialogWindows;

public class MockRecoverLastProjectDialogWindowViewModel : IRecoverLastProjectDialogWindowViewModel
{
    public string RecoveredProjectName { get; set; } = "Project name";
    public IButtonViewModel ConfirmRecoveryButtonViewModel { get; set; } = new ButtonViewModel(null, null, "Open Project", null);
    public IButtonViewModel DiscardRecoveredProjectButtonViewModel { get; set; } = new ButtonViewModel(null, null, "Discard Changes", null);
}
