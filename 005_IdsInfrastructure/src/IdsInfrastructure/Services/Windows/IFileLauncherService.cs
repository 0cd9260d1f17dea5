/*
 * Opens the file at a path asynchronously and reports success as a bool.
 */
namespace IdsInfrastructure.Services.Windows;

public interface IFileLauncherService
{
    Task<bool> OpenFileAsync(string path);
}
