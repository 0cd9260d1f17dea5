/*
 * Creates ProjectDirectory objects and scans directories for project and archive files. A
 * directory can be built around a project file that is already held exclusively, or a fresh one
 * can be made by copying a temporary project file into an empty target directory. Both paths give
 * the new object the same file system and handle service. Matching by extension uses
 * case-insensitive ordinal comparison on the final extension only, over the top level of the
 * directory.
 */
using IdsInfrastructure.DataStructures.Project;
using ValmemexCommon.Files;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;

namespace IdsInfrastructure.Services.Directories
{
    public class ProjectDirectoryFactory : IProjectDirectoryFactory
    {
        /// <summary>
        /// Internal so ProjectDirectory can use the same extension when it names renamed and
        /// replacement files.
        /// </summary>
        internal const string ProjectFileExtension = ".Idsproj";

        private readonly IFileSystem _fileSystem;
        private readonly IValmemexFileHandleService _fileHandleService;

        public ProjectDirectoryFactory(IFileSystem fileSystem, IValmemexFileHandleService fileHandleService)
        {
            _fileSystem = fileSystem;
            _fileHandleService = fileHandleService;
        }

        public IProjectDirectory CreateFromProjectFile(ValmemexFileHandle exclusiveProjectFileHanlde)
        {
            // Only an exclusive handle is accepted; other ownership types are rejected before any
            // object is built.
            if (exclusiveProjectFileHanlde.FileOwnershipType != FileOwnershipType.ExclusiveOwnership)
                throw new ArgumentException("handle must have exclusive ownership");

            // For example, "D:\Projects\Alpha\Alpha.Idsproj" yields "D:\Projects\Alpha".
            string? directoryPath = _fileSystem.Path.GetDirectoryName(exclusiveProjectFileHanlde.FilePath);

            return new ProjectDirectory(
                _fileSystem,
                _fileHandleService,
                directoryPath!,
                projectFilePath: exclusiveProjectFileHanlde.FilePath);
        }

        public IProjectDirectory CreateNewFromTempProjectFile(
            string newProjectDirectoryPath,
            string projectName,
            TempFileHandleWrapper tempProjectFileHandle)
        {
            // Any existing project file makes this throw, so each directory ends up holding a
            // single project file. Other files do not block it.
            if (GetExistingProjectFilePaths(newProjectDirectoryPath).Any())
                throw new InvalidOperationException("Project directory specified already contains project files");

            var newProjectFilePath = Path.Combine(newProjectDirectoryPath, projectName + ProjectFileExtension);

            // File.Copy without the overwrite flag throws if the target already exists, which the
            // check above rules out for project files.
            _fileSystem.File.Copy(tempProjectFileHandle.Path, newProjectFilePath);

            return new ProjectDirectory(
                _fileSystem,
                _fileHandleService,
                directoryPath: newProjectDirectoryPath,
                projectFilePath: newProjectFilePath);
        }

        /// <summary>
        /// "a.IDSPROJ" matches because the comparison ignores case, while "a.Idsproj.bak" does not,
        /// because its extension is ".bak".
        /// </summary>
        public IEnumerable<string> GetExistingProjectFilePaths(string directoryPath)
        {
            return _fileSystem.Directory.GetFiles(directoryPath)
                .Where(path => string.Equals(
                    Path.GetExtension(path),
                    ProjectFileExtension,
                    StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Archive files are those ending in ".lannerel" or ".idf2", matched with the same
        /// case-insensitive rule.
        /// </summary>
        public IEnumerable<string> GetArchiveFilePathsInDirectory(string directoryPath)
        {
            return _fileSystem.Directory.GetFiles(directoryPath)
                .Where(
                path => string.Equals(Path.GetExtension(path), ".lannerel", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(Path.GetExtension(path), ".idf2", StringComparison.OrdinalIgnoreCase));
        }
    }
}
