/*
 * Contract for asking whether recordings from a cancelled import are kept or deleted.
 */
namespace GUI.ViewModels.DialogWindows
{
    public interface IKeepCancelledImportDialogWindowViewModel
    {
        public string TitleText { get; }
        public string BodyText { get; }

        public IButtonViewModel KeepButtonViewModel { get; }
        public IButtonViewModel DeleteButtonViewModel { get; }
    }
}
