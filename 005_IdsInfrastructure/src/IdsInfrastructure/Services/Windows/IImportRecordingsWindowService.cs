/*
 * Opens a dialog and asynchronously returns a sequence of strings.
 */
namespace IdsInfrastructure.Services.Windows;

public interface IImportRecordingsWindowService
{
	Task<IEnumerable<string>> OpenDialogWindowAsync();
}
