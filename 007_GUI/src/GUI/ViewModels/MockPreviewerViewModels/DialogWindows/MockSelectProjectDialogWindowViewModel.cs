/*
 * Supplies static design-time data for the project selection dialog, with two sample projects and
 * the first one preselected. PropertyChanged discards subscriptions, so changing SelectedProject
 * does not notify the view.
 */
using System.Collections.Generic;
using GUI.ViewModels.DialogWindows;

namespace GUI.ViewModels.MockPreviewerViewModels.DialogWindows;

public class MockSelectProjectDialogWindowViewModel : ISelectProjectDialogWindowViewModel
{
    public IReadOnlyList<ProjectSelectionOption> ProjectOptions { get; } = new[]
    {
        new ProjectSelectionOption("ProjectAlpha", "C:\\Projects\\ProjectAlpha.Idsproj"),
        new ProjectSelectionOption("ProjectBeta", "C:\\Projects\\ProjectBeta.Idsproj"),
    };
    public ProjectSelectionOption SelectedProject { get; set; }
    public IButtonViewModel ConfirmButtonViewModel { get; } = new MockButtonViewModel(text: "Open");
    public IButtonViewModel CancelButtonViewModel { get; } = new MockButtonViewModel(text: "Cancel");
    public MockSelectProjectDialogWindowViewModel()
    {
        // ProjectOptions is initialized before the constructor body runs, so index 0 already
        // exists here.
        SelectedProject = ProjectOptions[0];
    }
    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged
    {
        add { }
        remove { }
    }
}
