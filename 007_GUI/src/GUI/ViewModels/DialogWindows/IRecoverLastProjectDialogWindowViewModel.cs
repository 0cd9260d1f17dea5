/*
 * Contract for offering to restore a recovered project, shown by name, with buttons to recover or
 * discard it.
 */
using WellaRia.Entities;

namespace GUI.ViewModels.DialogWindows
{
    public interface IRecoverLastProjectDialogWindowViewModel
	{
        public string RecoveredProjectName { get; set; }

        public IButtonViewModel ConfirmRecoveryButtonViewModel { get; set; }
        public IButtonViewModel DiscardRecoveredProjectButtonViewModel { get; set; }
    }
}
