/*
 * Backs a dialog for choosing one project from a list of file paths. It preselects the first
 * project and closes the prompt with the chosen path or with null.
 */
using GUI.Services.UserInputPrompts;
using ReactiveUI;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace GUI.ViewModels.DialogWindows;

public class SelectProjectDialogWindowViewModel : ISelectProjectDialogWindowViewModel
{
    private ProjectSelectionOption? _selectedProject;

    public IReadOnlyList<ProjectSelectionOption> ProjectOptions { get; }

    public ProjectSelectionOption? SelectedProject
    {
        get => _selectedProject;
        set
        {
            // Options are records, so this compares display name and path by value rather than by
            // reference.
            if (_selectedProject == value)
            {
                return;
            }

            _selectedProject = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedProject)));
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public IButtonViewModel ConfirmButtonViewModel { get; }
    public IButtonViewModel CancelButtonViewModel { get; }

    public SelectProjectDialogWindowViewModel(IEnumerable<string> projectFilePaths, IButtonViewModelFactory buttonViewModelFactory, ISelectProjectDialogWindowPrompt dialogWindowPrompt)
    {
        ProjectOptions = projectFilePaths
            .Select(path => new ProjectSelectionOption(Path.GetFileNameWithoutExtension(path), path))
            .ToList();

        // Null when no paths are given. Setting the field directly raises no change event.
        _selectedProject = ProjectOptions.FirstOrDefault();

        // Confirming with no selection closes with null, the same result as Cancel.
        ConfirmButtonViewModel = buttonViewModelFactory.CreateTextButton(
            ReactiveCommand.Create(() => dialogWindowPrompt.Close(SelectedProject?.FilePath)),
            "Open");

        CancelButtonViewModel = buttonViewModelFactory.CreateTextButton(
            ReactiveCommand.Create(() => dialogWindowPrompt.Close(null)),
            "Cancel");
    }
}
