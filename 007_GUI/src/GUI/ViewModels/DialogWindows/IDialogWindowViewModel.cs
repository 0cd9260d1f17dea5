/*
 * Minimal dialog contract with confirm and cancel buttons that other dialog contracts build on.
 */
using System.ComponentModel;

namespace GUI.ViewModels.DialogWindows
{
    public interface IDialogWindowViewModel : INotifyPropertyChanged
    {
        public IButtonViewModel ConfirmButtonViewModel { get;  }
        public IButtonViewModel CancelButtonViewModel { get;  }
    }
}
