/*
 * Shows a loading prompt, changes its text and closes it. Also reports whether the prompt is open
 * and can attach a cancellation source.
 */
namespace IdsInfrastructure.Services.Windows;

public interface ILoadingPromptDialogWindowService
{
	bool LoadingPromptIsOpen { get; }

	Task ShowLoadingPromptDialog(string loadingPrompt);

	void AllowCancellation(CancellationTokenSource cancellation);

	void CloseLoadingPromptDialog();

	void SetLoadingPromptText(string loadingPrompt);
}
