/*
 * Contract for the unsaved-changes prompt, which shows the last save time and offers don't-save,
 * save and close.
 */
namespace GUI.ViewModels.DialogWindows;

public interface IUnsavedChangesPromptWindowViewModel
{
    public string LastSavedAt { get; }

    public IButtonViewModel DontSaveButtonViewModel { get; }
    public IButtonViewModel SaveButtonViewModel { get; }
    public IButtonViewModel CloseButtonViewModel { get; }

}
