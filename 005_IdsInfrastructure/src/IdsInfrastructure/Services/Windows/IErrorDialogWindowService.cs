/*
 * Opens an error dialog from either an exception or a plain message, and closes the loading prompt
 * dialog.
 */
namespace IdsInfrastructure.Services.Windows;

public interface IErrorDialogWindowService
{
	Task OpenDialogWindowAsync(string heading, Exception exception);

	void CloseLoadingPromptDialog();

	Task OpenDialogWindowAsync(string heading, string message);
}
