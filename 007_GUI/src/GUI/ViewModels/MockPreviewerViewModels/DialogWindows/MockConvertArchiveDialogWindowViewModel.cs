/*
 * Preset title, message and buttons for a dialog that offers to convert a recording file, with the
 * option to apply the choice to remaining archives.
 */
using System.ComponentModel;
using System.Reactive.Concurrency;
using GUI.ViewModels.DialogWindows;
using ReactiveUI;

namespace GUI.ViewModels.MockPreviewerViewModels.DialogWindows;

public class MockConvertArchiveDialogWindowViewModel : IConvertArchiveDialogWindowViewModel
{
    public string TitleText => "Convert Recording File";
    public string BodyText => "\"2026-01-07-10-14-39_Si56-M14 CPC100 300 mV -200 Pa.idf2\" can be converted to speed up future imports. The recording data stays the same.\n\nWould you like to convert it now?";
    /// <summary>
    /// Each button wraps a command that runs and does nothing, so clicking it in a preview has no
    /// effect.
    /// </summary>
    public IButtonViewModel ActionButtonViewModel { get; } = new ButtonViewModel(ReactiveCommand.Create(() => { }), null, "Convert", null);
    public IButtonViewModel CancelButtonViewModel { get; } = new ButtonViewModel(ReactiveCommand.Create(() => { }), null, "Cancel", null);
    public bool ShowApplyToRemainingOption => true;

    public bool ApplyToRemainingArchives { get; set; }

    /// <summary>
    /// The empty add and remove accessors drop every handler, so no change is announced even when
    /// ApplyToRemainingArchives is set.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged { add { } remove { } }
}
