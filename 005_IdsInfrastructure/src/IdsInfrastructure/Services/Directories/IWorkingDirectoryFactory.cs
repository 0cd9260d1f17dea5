/*
 * Creates a working directory for a project opened from its file, for a new project, or from a
 * recovered path.
 */
using ValmemexCommon.Files;

namespace IdsInfrastructure.Services.Directories;

public interface IWorkingDirectoryFactory
{
    IWorkingDirectory CreateFromProjectFile(ValmemexFileHandle exclusiveProjectDirectoryProjectFileHandle);
    IWorkingDirectory CreateNew(string projectName, string authorName);
    IWorkingDirectory CreateFromExistingWorkingDirectoryPath(string recoveredWorkingDirectoryPath);
}
