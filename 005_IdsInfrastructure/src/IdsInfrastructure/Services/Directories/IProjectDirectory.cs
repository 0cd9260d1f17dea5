using IdsInfrastructure.DataStructures.Project;
using ValmemexCommon.Files;

namespace IdsInfrastructure.Services.Directories;

/// <summary>
/// The user's project folder holding the saved &lt;Name&gt;.Idsproj file.
/// </summary>
public interface IProjectDirectory
{
    string DirectoryPath { get; }
    void UpdateProjectFile(TempFileHandleWrapper tempProjectFileHandle, string newProjectName);
    ValmemexFileHandle GetExclusiveProjectFileHandle();
}
