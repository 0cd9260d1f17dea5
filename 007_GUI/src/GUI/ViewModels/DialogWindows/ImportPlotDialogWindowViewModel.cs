/*
 * Backs the choice between adding imported recordings to the open plot and opening a new plot.
 * Choice starts as Cancelled. The Add and New buttons record their choice and then close the
 * prompt with false. Cancel closes it with true and leaves Choice unchanged.
 */
using Application.Services.Actions.UserInputPrompts;
using GUI.Services.UserInputPrompts;
using GUI.ViewModels;

namespace GUI.ViewModels.DialogWindows
{
    /// <summary>
    /// Backs the dialog that asks how to show imported recordings when a plot is open: add them to the
    /// open plot or open a new one.
    /// </summary>
    public class ImportPlotDialogWindowViewModel : IImportPlotDialogWindowViewModel
    {
        /// <summary>
        /// Callers read this once the prompt has closed. If the dialog ends by any path other than
        /// Add or New, it stays Cancelled.
        /// </summary>
        public ImportPlotChoiceKind Choice { get; private set; } = ImportPlotChoiceKind.Cancelled;

        public ImportPlotDialogWindowViewModel(IButtonViewModelFactory buttonViewModelFactory,
            IDialogWindowPrompt dialogWindowPrompt, string plotName)
        {
            TitleText = "Import Recordings";
            BodyText =
                $"Add the imported recordings to the open plot \"{plotName}\", or show them in a new plot?";

            var addCommand = ReactiveUI.ReactiveCommand.Create(() => _choose(ImportPlotChoiceKind.AddToPlot, dialogWindowPrompt));
            AddButtonViewModel = buttonViewModelFactory.CreateTextButton(addCommand, "Add");

            var newCommand = ReactiveUI.ReactiveCommand.Create(() => _choose(ImportPlotChoiceKind.NewPlot, dialogWindowPrompt));
            NewButtonViewModel = buttonViewModelFactory.CreateTextButton(newCommand, "New");

            var cancelCommand = ReactiveUI.ReactiveCommand.Create(() => dialogWindowPrompt.Close(true));
            CancelButtonViewModel = buttonViewModelFactory.CreateTextButton(cancelCommand, "Cancel");
        }

        /// <summary>
        /// Sets Choice before closing, so that Choice already holds the pick when the prompt
        /// closes.
        /// </summary>
        private void _choose(ImportPlotChoiceKind choice, IDialogWindowPrompt dialogWindowPrompt)
        {
            Choice = choice;
            dialogWindowPrompt.Close(false);
        }

        public string TitleText { get; }

        public string BodyText { get; }

        public IButtonViewModel AddButtonViewModel { get; }

        public IButtonViewModel NewButtonViewModel { get; }

        public IButtonViewModel CancelButtonViewModel { get; }
    }
}
