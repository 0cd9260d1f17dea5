/*
 * Contract for a delete confirmation dialog with title and body text and an optional list of
 * several items; when CanSuppressPrompt allows it, the user can turn off future prompts.
 */
using GUI.Services.UserInputPrompts;

namespace GUI.ViewModels.DialogWindows
{
    public interface IConfirmDeleteProjectItemDialogWindowViewModel
    {
		public string ItemName { get; set; }
		public string TitleText { get; }
		public string BodyText { get; }
		public string ItemListText { get; }
		public bool HasItemList { get; }
		public bool CanSuppressPrompt { get; }
		public bool ShowPromptInFuture { get; set; }

		public IButtonViewModel ActionButtonViewModel { get; }
		public IButtonViewModel CancelButtonViewModel { get; }

	}
}
