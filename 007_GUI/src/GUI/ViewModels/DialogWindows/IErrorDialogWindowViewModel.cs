/*
 * Contract for an error dialog with a title, message and close button.
 */
namespace GUI.ViewModels.DialogWindows
{
    public interface IErrorDialogWindowViewModel
    {
        public string Title { get; }
        public string Message { get; }

        public IButtonViewModel CloseButtonViewModel { get;  }
    }
}
