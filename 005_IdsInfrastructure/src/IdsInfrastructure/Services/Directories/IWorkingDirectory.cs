using IdsInfrastructure.DataStructures.Project;
using ValmemexCommon.Files;

namespace IdsInfrastructure.Services.Directories;

/// <summary>
/// The temporary folder holding the working copy (Project.db) of an open project.
/// </summary>
public interface IWorkingDirectory : IDisposable
{
    bool Deleted { get; }
    string DirectoryPath { get; }
    TempFileHandleWrapper CreateTempDbFile();
    TempFileHandleWrapper CreateTempProjectFile(TempFileHandleWrapper tempDbFileHandle);
    ValmemexFileHandle GetSharedDbFileHandle();
    ValmemexFileHandle GetExclusiveDbFileHandle();
    void ClearWorkingDirectory();
}
