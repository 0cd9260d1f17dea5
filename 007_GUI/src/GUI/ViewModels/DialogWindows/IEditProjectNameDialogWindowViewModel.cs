/*
 * Contract for renaming the project, with an editable name, a validation message and error flag,
 * and save and cancel buttons.
 */
using System.ComponentModel;
using WellaRia.Other;

namespace GUI.ViewModels.DialogWindows
{
    public interface IEditProjectNameDialogWindowViewModel : INotifyPropertyChanged
    {
        public string ProjectName { get; set; }
        //It returns error message if invalid
        public string ValidationMessage { get; }
        public bool HasValidationError { get; }

        public IButtonViewModel SaveButtonViewModel { get; }
        public IButtonViewModel CancelButtonViewModel { get; }
    }
}
