/*
 * Backs a dialog that lists archive files as selectable options and returns the chosen paths. Each
 * option's PropertyChanged feeds one handler, which refreshes the import button's count and
 * announces SelectedCount and AllSelected, so the view and button follow checkbox changes. Import
 * closes the prompt with the selected paths, and Skip closes it with null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GUI.Services.UserInputPrompts;
using ReactiveUI;

namespace GUI.ViewModels.DialogWindows;

public class SelectArchivesToImportDialogWindowViewModel : ISelectArchivesToImportDialogWindowViewModel
{
    private readonly ImportSelectedArchivesButtonViewModel _importButtonViewModel;

    public IReadOnlyList<ArchiveSelectionOption> Archives { get; }

    public int SelectedCount => Archives.Count(a => a.IsSelected);

    public bool AllSelected
    {
        // True for an empty archive list, since All holds vacuously.
        get => Archives.All(a => a.IsSelected);
        set
        {
            // Each option that raises PropertyChanged triggers the refresh handler once, so
            // selecting all of n archives can run it up to n times.
            foreach (ArchiveSelectionOption archive in Archives)
            {
                archive.IsSelected = value;
            }
        }
    }

    public IButtonViewModel ImportButtonViewModel => _importButtonViewModel;
    public IButtonViewModel SkipButtonViewModel { get; }

    public event PropertyChangedEventHandler? PropertyChanged;

    public SelectArchivesToImportDialogWindowViewModel(IEnumerable<string> archiveFilePaths, IButtonViewModelFactory buttonViewModelFactory, ISelectArchivesToImportDialogWindowPrompt dialogWindowPrompt)
    {
        Archives = archiveFilePaths
            .Select(path => new ArchiveSelectionOption(path))
            .ToList();

        foreach (var archive in Archives)
        {
            archive.PropertyChanged += (_, _) => _onSelectionChanged();
        }

        _importButtonViewModel = new ImportSelectedArchivesButtonViewModel(ReactiveCommand.Create(() =>
        {
            // With nothing selected this passes an empty list, which differs from Skip's null.
            dialogWindowPrompt.Close(
                Archives.Where(a => a.IsSelected).Select(a => a.FilePath).ToList());
        }));
        // Seeds the count, because the handler only runs on later changes.
        _importButtonViewModel.SetSelectedCount(SelectedCount);

        SkipButtonViewModel = buttonViewModelFactory.CreateTextButton(
            ReactiveCommand.Create(() => dialogWindowPrompt.Close(null)),
            "Skip");
    }

    private void _onSelectionChanged()
    {
        _importButtonViewModel.SetSelectedCount(SelectedCount);
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedCount)));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AllSelected)));
    }
}
