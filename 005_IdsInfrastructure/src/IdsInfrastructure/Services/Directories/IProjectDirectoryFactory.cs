/*
 * Builds project directories, either from an exclusive handle on an existing project file or as a
 * new folder filled from a temporary project file. It also lists the project or archive files in a
 * folder.
 */
using IdsInfrastructure.DataStructures.Project;
using ValmemexCommon.Files;

namespace IdsInfrastructure.Services.Directories;

public interface IProjectDirectoryFactory
{
    IProjectDirectory CreateFromProjectFile(ValmemexFileHandle exclusiveProjectFileHanlde);
    IProjectDirectory CreateNewFromTempProjectFile(string newProjectDirectoryPath, string projectName, TempFileHandleWrapper tempProjectFileHandle);
    IEnumerable<string> GetExistingProjectFilePaths(string directoryPath);
    IEnumerable<string> GetArchiveFilePathsInDirectory(string directoryPath);
}
