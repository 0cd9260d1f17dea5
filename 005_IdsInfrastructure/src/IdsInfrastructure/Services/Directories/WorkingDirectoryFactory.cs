/*
 * Builds an IWorkingDirectory from one of three sources: a compressed project file, a brand-new
 * project, or an existing directory path. Each route holds exclusive handles from the handle
 * service on the files it touches while it works. All file names inside a directory come from
 * WorkingDirectoryPathsHelper. Opening a project file copies it, decompresses its Zstandard stream
 * into a tar file, extracts the single .db entry and deletes the intermediate files. A new project
 * instead gets a migrated SQLite database seeded with one Project row.
 */
using WellaRia.Entities.Projects;
using IdsInfrastructure.EF;
using Microsoft.EntityFrameworkCore;
using SharpCompress.Archives;
using ValmemexCommon.Files;
using System.IO.Abstractions;
using System.IO.Compression;
using Zstandard.Net;

namespace IdsInfrastructure.Services.Directories;

using Project = WellaRia.Entities.Projects.Project;

public class WorkingDirectoryFactory : IWorkingDirectoryFactory
{
    private IFileSystem _fileSystem;
    private IValmemexFileHandleService _fileHandleService;

    public WorkingDirectoryFactory(IFileSystem fileSystem, IValmemexFileHandleService fileHandleService)
    {
        _fileSystem = fileSystem;
        _fileHandleService = fileHandleService;
    }

    /// <summary>
    /// The caller's handle supplies the project file path, and decompression reads a copy of that
    /// file. If any step throws, the using blocks release the handles, but the temp directory and
    /// any files written so far stay on disk.
    /// </summary>
    public IWorkingDirectory CreateFromProjectFile(ValmemexFileHandle exclusiveProjectDirectoryProjectFileHandle)
    {
        // CreateTempSubdirectory makes a new, uniquely named directory under the system temp path,
        // so each call works in its own directory.
        string workingDirectoryPath = _fileSystem.Directory.CreateTempSubdirectory().FullName;
        using (ValmemexFileHandle workingDirectoryTempProjectFileHandle =
               _fileHandleService.ObtainExclusiveOwnership(
                   WorkingDirectoryPathsHelper.GetWorkingDirectoryTempProjectFilePath(workingDirectoryPath)))
        using (ValmemexFileHandle workingDirectoryTempTarFileHandle =
               _fileHandleService.ObtainExclusiveOwnership(
                   WorkingDirectoryPathsHelper.GetWorkingDirectoryTempTarFilePath(workingDirectoryPath)))
        using (ValmemexFileHandle workingDirectoryDbFileHandle =
               _fileHandleService.ObtainExclusiveOwnership(
                   WorkingDirectoryPathsHelper.GetWorkingDirectoryDbFilePath(workingDirectoryPath)))
        {
            // File.Copy without overwrite throws if the destination exists. The directory was just
            // created, so it is empty at this point.
            _fileSystem.File.Copy(exclusiveProjectDirectoryProjectFileHandle.FilePath,
                workingDirectoryTempProjectFileHandle.FilePath);
            // Decompress the Zstandard archive
            using (FileSystemStream sourceZstdFile = _fileSystem.File.OpenRead(workingDirectoryTempProjectFileHandle.FilePath))
            using (var decompressionStream = new ZstandardStream(sourceZstdFile, CompressionMode.Decompress))
            using (FileSystemStream destinationTarFile = _fileSystem.File.Create(workingDirectoryTempTarFileHandle.FilePath))
            {
                // Streams all of the decompressed content into the tar file. The using block
                // closes that file before it is reopened for reading below.
                decompressionStream.CopyTo(destinationTarFile);
            }

            // Extract the .db file from the tar archive
            using (FileSystemStream tarFileStream = _fileSystem.File.Create(workingDirectoryDbFileHandle.FilePath))
            using (FileSystemStream sourceTarFile = _fileSystem.File.OpenRead(workingDirectoryTempTarFileHandle.FilePath))
            using (var archive = SharpCompress.Archives.ArchiveFactory.Open(sourceTarFile))
            {
                // Single throws unless exactly one non-directory entry has a .db extension,
                // compared after ToLower. For example, entries Project.DB and notes.txt pass,
                // while two .db entries or none fail. The stream named tarFileStream actually
                // writes the working directory's db file, and it is created before this call, so a
                // failure leaves an empty Project.db behind.
                archive.Entries.Single(e => !e.IsDirectory && Path.GetExtension(e.Key)?.ToLower() == ".db").WriteTo(tarFileStream);
            }

            // The intermediate files are deleted while their handles are still held. Afterwards
            // the new directory contains only the extracted db file.
            _fileSystem.File.Delete(workingDirectoryTempTarFileHandle.FilePath);
            _fileSystem.File.Delete(workingDirectoryTempProjectFileHandle.FilePath);
        }
        // All three handles are disposed before the WorkingDirectory is created on the path.
        return new WorkingDirectory(_fileSystem, _fileHandleService, workingDirectoryPath);
    }

    /// <summary>
    /// Creates the database by running the migrations against a path with no file yet. It then adds
    /// one Project; note that the constructor takes the author name first and the project name
    /// second.
    /// </summary>
    public IWorkingDirectory CreateNew(string projectName, string authorName)
    {
        string workingDirectoryPath = _fileSystem.Directory.CreateTempSubdirectory().FullName;
        using (ValmemexFileHandle workingDirectoryDbFile = _fileHandleService.ObtainExclusiveOwnership(
                   WorkingDirectoryPathsHelper.GetWorkingDirectoryDbFilePath(workingDirectoryPath)))
        {
            // Create and apply DB migrations from the newly generated file path.
            using var tempDbContext = new LocalIdsDbContext(workingDirectoryDbFile.FilePath);
            // Migrate creates the SQLite file when it is absent and applies every pending
            // migration from the Application assembly.
            tempDbContext.Database.Migrate();
                
            Project newProject = new(authorName, projectName);
            tempDbContext.Project.Add(newProject);
            // The context, declared with using var inside the handle's block, is disposed at the
            // end of that block. Its connection is therefore closed before the db file handle is
            // released.
            tempDbContext.SaveChanges();
        }
        return new WorkingDirectory(_fileSystem, _fileHandleService, workingDirectoryPath);
    }

    /// <summary>
    /// Reuses a directory that already exists. Leftover temp db, temp project and tar files are
    /// deleted first, and a missing Project.db ends the call with FileNotFoundException.
    /// </summary>
    public IWorkingDirectory CreateFromExistingWorkingDirectoryPath(string recoveredWorkingDirectoryPath)
    {
        using (var recoveredWorkingDirectoryTempDbFileHandle =
               _fileHandleService.ObtainExclusiveOwnership(
                   WorkingDirectoryPathsHelper.GetWorkingDirectoryTempDbFilePath(recoveredWorkingDirectoryPath)))
        using (var recoveredWorkingDirectoryTempProjectFileHandle =
               _fileHandleService.ObtainExclusiveOwnership(
                   WorkingDirectoryPathsHelper.GetWorkingDirectoryTempProjectFilePath(
                       recoveredWorkingDirectoryPath)))
        using (var recoveredWorkingDirectoryTempTarFileHandle =
               _fileHandleService.ObtainExclusiveOwnership(
                   WorkingDirectoryPathsHelper.GetWorkingDirectoryTempTarFilePath(recoveredWorkingDirectoryPath)))
        using (var recoveredWorkingDirectoryDbFileHandle =
               _fileHandleService.ObtainExclusiveOwnership(
                   WorkingDirectoryPathsHelper.GetWorkingDirectoryDbFilePath(recoveredWorkingDirectoryPath)))
        {
            // Delete any temp files that may exist in the recovered directory.
            if (_fileSystem.File.Exists(recoveredWorkingDirectoryTempDbFileHandle.FilePath))
                _fileSystem.File.Delete(recoveredWorkingDirectoryTempDbFileHandle.FilePath);
            if (_fileSystem.File.Exists(recoveredWorkingDirectoryTempProjectFileHandle.FilePath))
                _fileSystem.File.Delete(recoveredWorkingDirectoryTempProjectFileHandle.FilePath); 
            if (_fileSystem.File.Exists(recoveredWorkingDirectoryTempTarFileHandle.FilePath))
                _fileSystem.File.Delete(recoveredWorkingDirectoryTempTarFileHandle.FilePath);

            // If there's no db file, bail out.
            if (!_fileSystem.File.Exists(recoveredWorkingDirectoryDbFileHandle.FilePath))
                throw new FileNotFoundException("The recovered working directory does not contain a valid database file.");

            // All four handles are disposed as the return leaves the using blocks, before the
            // caller receives the WorkingDirectory.
            return new WorkingDirectory(_fileSystem, _fileHandleService, recoveredWorkingDirectoryPath);
        }
    }
}
