/*
 * Fixed title, question and three buttons for the dialog that asks whether imported recordings
 * join the open plot or go into a new one. Every button's command does nothing when run.
 */
using System.Reactive.Concurrency;
using GUI.ViewModels.DialogWindows;
using ReactiveUI;

namespace GUI.ViewModels.MockPreviewerViewModels.DialogWindows;

public class MockImportPlotDialogWindowViewModel : IImportPlotDialogWindowViewModel
{
    public string TitleText => "Import Recordings";
    public string BodyText => "Add the imported recordings to the open plot \"Scatter plot 2\", or show them in a new plot?";
    public IButtonViewModel AddButtonViewModel { get; } = new ButtonViewModel(ReactiveCommand.Create(() => { }), null, "Add", null);
    public IButtonViewModel NewButtonViewModel { get; } = new ButtonViewModel(ReactiveCommand.Create(() => { }), null, "New", null);
    public IButtonViewModel CancelButtonViewModel { get; } = new ButtonViewModel(ReactiveCommand.Create(() => { }), null, "Cancel", null);
}
