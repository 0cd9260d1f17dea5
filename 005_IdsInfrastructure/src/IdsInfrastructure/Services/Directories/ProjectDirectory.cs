/*
 * Tracks a project directory and the path of its project file, and replaces that file with a copy
 * of a temporary project file under a new name. UpdateProjectFile holds exclusive ownership of the
 * current file for the whole swap. It first renames the current file aside with an "_old" suffix
 * and then copies the temporary file in. Only after the copy succeeds does it switch the stored
 * path and delete the renamed file. If the copy fails, the file is moved back.
 * GetExclusiveProjectFileHandle always follows the latest stored path.
 */
using IdsInfrastructure.DataStructures.Project;
using ValmemexCommon.Files;
using System.IO;
using System.IO.Abstractions;

namespace IdsInfrastructure.Services.Directories
{
    public class ProjectDirectory : IProjectDirectory
    {
        private readonly IFileSystem _fileSystem;
        private readonly IValmemexFileHandleService _fileHandleService;

        private readonly string _directoryPath;
        /// <summary>
        /// Not readonly because UpdateProjectFile points it at the new file once the copy has
        /// succeeded.
        /// </summary>
        private string _projectFilePath;

        public ProjectDirectory(
            IFileSystem fileSystem,
            IValmemexFileHandleService fileHandleService,
            string directoryPath,
            string projectFilePath)
        {
            _fileSystem = fileSystem;
            _fileHandleService = fileHandleService;

            _directoryPath = directoryPath;
            _projectFilePath = projectFilePath;
        }

        public string DirectoryPath => _directoryPath;
        
        public void UpdateProjectFile(TempFileHandleWrapper tempProjectFileHandle, string newProjectName)
        {
            using (ValmemexFileHandle projectFileHandle = GetExclusiveProjectFileHandle())
            {
                // For example, a handle on "C:\p\Alpha.Idsproj" gives "Alpha_old.Idsproj" in the
                // same directory.
                var oldProjectFileName = Path.GetFileNameWithoutExtension(projectFileHandle.FilePath)
                    + "_old" + ProjectDirectoryFactory.ProjectFileExtension;

                string oldProjectPath = Path.Combine(_directoryPath, oldProjectFileName);

                // The handle's FilePath still names the original location, and the rollback below
                // relies on it.
                _fileSystem.File.Move(projectFileHandle.FilePath, oldProjectPath);

                string newProjectFilePath = Path.Combine(_directoryPath, newProjectName + ProjectDirectoryFactory.ProjectFileExtension);

                try
                {
                    _fileSystem.File.Copy(tempProjectFileHandle.Path, newProjectFilePath);
                }
                catch
                {
                    // Restores the original file name and rethrows, so the caller sees the failure
                    // and the directory is left as it was.
                    _fileSystem.File.Move(oldProjectPath, projectFileHandle.FilePath);
                    throw;
                }

                // The stored path is updated before the delete, so if deleting the old copy
                // throws, later handles still target the new file.
                _projectFilePath = newProjectFilePath;

                _fileSystem.File.Delete(oldProjectPath);
            }
        }

        public ValmemexFileHandle GetExclusiveProjectFileHandle() => _fileHandleService.ObtainExclusiveOwnership(_projectFilePath);
    }
}
