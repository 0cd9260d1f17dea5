/*
 * Preview data for the dialog shown after a cancelled import, with a fixed message and Keep and
 * Delete buttons whose commands do nothing.
 */
using System.Reactive.Concurrency;
using GUI.ViewModels.DialogWindows;
using ReactiveUI;

namespace GUI.ViewModels.MockPreviewerViewModels.DialogWindows;

public class MockKeepCancelledImportDialogWindowViewModel : IKeepCancelledImportDialogWindowViewModel
{
    public string TitleText => "Import Cancelled";
    /// <summary>
    /// The count in the message is literal text, not computed.
    /// </summary>
    public string BodyText => "3 recordings were imported before you cancelled.\n\nKeep them in the project or delete them?";
    public IButtonViewModel KeepButtonViewModel { get; } = new ButtonViewModel(ReactiveCommand.Create(() => { }), null, "Keep", null);
    public IButtonViewModel DeleteButtonViewModel { get; } = new ButtonViewModel(ReactiveCommand.Create(() => { }), null, "Delete", null);
}
