/*
 * Contract for the import-plot prompt with three choices: add, new and cancel; the factory
 * supplies the plot name.
 */
namespace GUI.ViewModels.DialogWindows
{
    public interface IImportPlotDialogWindowViewModel
    {
        public string TitleText { get; }
        public string BodyText { get; }

        public IButtonViewModel AddButtonViewModel { get; }
        public IButtonViewModel NewButtonViewModel { get; }
        public IButtonViewModel CancelButtonViewModel { get; }
    }
}
