/*
 * Yields an IProject created under a root path, opened from a saved file, or recovered from the
 * last working directory.
 */
using WellaRia.Services.Projects;

namespace IdsInfrastructure.Services.Project;

public interface IProjectFactory
{
    IProject CreateNewProject(string projectRootPath, string projectName);
    IProject OpenExistingProject(string existingProjectFilePath);
    IProject RecoverUnsavedProject(string lastWorkingDirPath, string lastProjectFilePath);
}
