/*
 * Contract for a rename dialog: Name holds the edited text, ItemToRename the original, and
 * ValidationMessage with HasValidationError report invalid input.
 */
using System.ComponentModel;
using WellaRia.Other;

namespace GUI.ViewModels.DialogWindows
{
    public interface IEditNameDialogWindowViewModel : INotifyPropertyChanged
    {
        public string Name { get; set; }
        public string ItemToRename { get; }
        //It returns error message if invalid
        public string ValidationMessage { get; }
        public bool HasValidationError { get; }

        public IButtonViewModel SaveButtonViewModel { get; }
        public IButtonViewModel CancelButtonViewModel { get; }
    }
}
