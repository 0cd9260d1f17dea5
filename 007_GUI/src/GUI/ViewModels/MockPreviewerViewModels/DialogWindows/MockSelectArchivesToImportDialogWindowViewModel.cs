/*
 * Supplies fixed design-time data for the archive import dialog: three sample archives, all shown
 * as selected. The selected count and the import label are constants that do not follow
 * AllSelected. The PropertyChanged accessors discard handlers, so bindings never receive changes.
 */
using System.Collections.Generic;
using GUI.ViewModels.DialogWindows;

namespace GUI.ViewModels.MockPreviewerViewModels.DialogWindows;

public class MockSelectArchivesToImportDialogWindowViewModel : ISelectArchivesToImportDialogWindowViewModel
{
    public IReadOnlyList<ArchiveSelectionOption> Archives { get; } = new[]
    {
        new ArchiveSelectionOption("C:\\Users\\Someone\\Documents\\Brirorex Data\\2026-09-01-10-14-39_Sample A.idf2"),
        new ArchiveSelectionOption("C:\\Users\\Someone\\Documents\\Brirorex Data\\2026-09-01-11-02-10_Sample B.idf2"),
        new ArchiveSelectionOption("C:\\Users\\Someone\\Documents\\Brirorex Data\\Calibration 200 nm.lannerel"),
    };
    public bool AllSelected { get; set; } = true;
    public int SelectedCount => 3;
    /// <summary>
    /// The count in the label is literal text that matches SelectedCount, not a value computed from
    /// it.
    /// </summary>
    public IButtonViewModel ImportButtonViewModel { get; } = new MockButtonViewModel(text: $"Import (3)");
    public IButtonViewModel SkipButtonViewModel { get; } = new MockButtonViewModel(text: "Skip");
    public MockSelectArchivesToImportDialogWindowViewModel() { }
    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged
    {
        add { }
        remove { }
    }
}
