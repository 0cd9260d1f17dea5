/*
 * Supplies preview data for the unsaved changes prompt. LastSavedAt is the local time as text,
 * taken once when the instance is created. The buttons are ButtonViewModel instances given null
 * for every argument except a label, and the close button has no label either.
 */
using System;
using GUI.ViewModels.DialogWindows;

namespace GUI.ViewModels.MockPreviewerViewModels.DialogWindows;

public class MockUnsavedChangesPromptWindowViewModel : IUnsavedChangesPromptWindowViewModel
{
    public string LastSavedAt { get; } = DateTime.Now.ToString();
    public IButtonViewModel DontSaveButtonViewModel { get; } = new ButtonViewModel(null, null, "Discard", null);
    public IButtonViewModel SaveButtonViewModel { get; } = new ButtonViewModel(null, null, "Save", null);
    public IButtonViewModel CloseButtonViewModel { get; } = new ButtonViewModel(null, null, null, null);
}
