/*
 * Manages a scratch directory that holds the working database and temporary files derived from it.
 * File paths come from WorkingDirectoryPathsHelper, and each file is accessed under a handle from
 * the handle service. The usual flow has three steps. CreateTempDbFile snapshots the live database
 * into a temporary database. CreateTempProjectFile packs that snapshot into a tar and compresses
 * it with Zstandard to produce a temporary project file. That file is what the project directory
 * classes copy into place. ClearWorkingDirectory removes any of the four known files that exist.
 * Dispose also removes the directory itself and marks the instance deleted, after which every
 * public method throws InvalidOperationException.
 */
using IdsInfrastructure.DataStructures.Project;
using ValmemexCommon.Files;
using SharpCompress.Common;
using SharpCompress.Writers;
using System;
using System.IO;
using System.IO.Abstractions;
using Zstandard.Net;
using FileMode = System.IO.FileMode;

namespace IdsInfrastructure.Services.Directories
{
    public class WorkingDirectory : IWorkingDirectory
    {
        private readonly IFileSystem _fileSystem;
        private readonly IValmemexFileHandleService _fileHandleService;

        private readonly string _directoryPath;

        public WorkingDirectory(IFileSystem fileSystem, IValmemexFileHandleService fileHandleService, string directoryPath)
        {
            _fileSystem = fileSystem;
            _fileHandleService = fileHandleService;
            _directoryPath = directoryPath;
        }

        /// <summary>
        /// Called first by each public method, including Dispose, so nothing touches the directory
        /// once it has been removed.
        /// </summary>
        private void _assertNotDeleted()
        {
            if (Deleted) throw new InvalidOperationException("working directory has been deleted");
        }

        /// <summary>
        /// Set only at the end of Dispose. It stays false if the directory delete throws.
        /// </summary>
        public bool Deleted { get; private set; }
        public string DirectoryPath => _directoryPath;

        public TempFileHandleWrapper CreateTempDbFile()
        {
            _assertNotDeleted();

            var tempDbFilePath = WorkingDirectoryPathsHelper.GetWorkingDirectoryTempDbFilePath(_directoryPath);

            // This handle is not disposed here. It travels inside the returned wrapper, so the
            // caller owns it.
            var tempDbFileHandle = _fileHandleService.ObtainExclusiveOwnership(tempDbFilePath);

            var dbFilePath = WorkingDirectoryPathsHelper.GetWorkingDirectoryDbFilePath(_directoryPath);

            // The live database is held exclusively only for the copy and is released straight
            // after. File.Copy does not overwrite, so an existing temporary database file makes it
            // throw.
            using(var dbFileHandle = _fileHandleService.ObtainExclusiveOwnership(dbFilePath))
            {
                _fileSystem.File.Copy(dbFileHandle.FilePath, tempDbFileHandle.FilePath);
            }

            return new TempFileHandleWrapper(tempDbFileHandle);
        }

        public TempFileHandleWrapper CreateTempProjectFile(TempFileHandleWrapper tempDbFileHandle)
        {
            /*
                Project file is a compressed tar archive containing an uncompressed 'Project.db' file.
                Creates a temporary .tar file which is deleted once compressed
             */

            _assertNotDeleted();

            var tempProjectFilePath = WorkingDirectoryPathsHelper.GetWorkingDirectoryTempProjectFilePath(_directoryPath);

            // Like the database snapshot, this handle is passed to the caller inside the returned
            // wrapper.
            var tempProjectFileHandle = _fileHandleService.ObtainExclusiveOwnership(tempProjectFilePath);

            var tarFilePath = WorkingDirectoryPathsHelper.GetWorkingDirectoryTempTarFilePath(_directoryPath);

            // The tar handle is held across its creation, its compression and its deletion.
            using (var tarFileHandle = _fileHandleService.ObtainExclusiveOwnership(tarFilePath))
            {
                //Write database to a .tar file

                using (var writer = _fileSystem.File.Open(tempDbFileHandle.Path, FileMode.Open))
                using (var archiveStream = _fileSystem.File.Create(tarFileHandle.FilePath))
                using (var archiveWriter = WriterFactory.Open(archiveStream, ArchiveType.Tar, new WriterOptions(CompressionType.None)))
                { 
                    // The tar writer's dispose, at the end of this block, finishes the archive
                    // before the compression pass reads it back.
                    archiveWriter.Write("Project.db", writer);
                }

                //Compress .tar file
                using (var reader = _fileSystem.File.OpenRead(tarFileHandle.FilePath))
                using (var outputStream = _fileSystem.File.Create(tempProjectFileHandle.FilePath))
                using (var compressionStream = new ZstandardStream(outputStream, 2))
                {
                    // Compresses at Zstandard level 2. Disposing the compression stream flushes
                    // the last compressed data into the output file.
                    reader.CopyTo(compressionStream);
                }

                // The intermediate tar is removed while its handle is still held, so only the
                // compressed project file remains.
                _fileSystem.File.Delete(tarFileHandle.FilePath);
            }

            return new TempFileHandleWrapper(tempProjectFileHandle);
        }

        public ValmemexFileHandle GetSharedDbFileHandle()
        {
            _assertNotDeleted();

            var dbFilePath = WorkingDirectoryPathsHelper.GetWorkingDirectoryDbFilePath(_directoryPath);

            // Returns a partial-ownership handle rather than an exclusive one. The caller disposes
            // it.
            return _fileHandleService.ObtainPartialOwnership(dbFilePath);
        }

        public ValmemexFileHandle GetExclusiveDbFileHandle()
        {
            _assertNotDeleted();

            var dbFilePath = WorkingDirectoryPathsHelper.GetWorkingDirectoryDbFilePath(_directoryPath);

            return _fileHandleService.ObtainExclusiveOwnership(dbFilePath);
        }

        public void ClearWorkingDirectory()
        {
            _assertNotDeleted();

            var tempTarFilePath = WorkingDirectoryPathsHelper.GetWorkingDirectoryTempTarFilePath(_directoryPath);
            var dbFilePath = WorkingDirectoryPathsHelper.GetWorkingDirectoryDbFilePath(_directoryPath);
            var tempDbFilePath = WorkingDirectoryPathsHelper.GetWorkingDirectoryTempDbFilePath(_directoryPath);
            var tempProjectFilePath = WorkingDirectoryPathsHelper.GetWorkingDirectoryTempProjectFilePath(_directoryPath);

            // All four exclusive handles are taken before anything is deleted, and the nested
            // usings release them in reverse order.
            using (var tempTarFileHandle = _fileHandleService.ObtainExclusiveOwnership(tempTarFilePath))
            using (var dbFileHandle = _fileHandleService.ObtainExclusiveOwnership(dbFilePath))
            using (var tempDbFileHandle = _fileHandleService.ObtainExclusiveOwnership(tempDbFilePath))
            using (var tempProjectFileHandle = _fileHandleService.ObtainExclusiveOwnership(tempProjectFilePath))
            {
                // The Exists checks let this run when some files were never created, so repeated
                // calls succeed.
                if (_fileSystem.File.Exists(dbFileHandle.FilePath))
                    _fileSystem.File.Delete(dbFileHandle.FilePath);

                if (_fileSystem.File.Exists(tempDbFileHandle.FilePath))
                    _fileSystem.File.Delete(tempDbFileHandle.FilePath);

                if(_fileSystem.File.Exists(tempProjectFileHandle.FilePath))
                    _fileSystem.File.Delete(tempProjectFileHandle.FilePath);

                if (_fileSystem.File.Exists(tempTarFileHandle.FilePath))
                    _fileSystem.File.Delete(tempTarFileHandle.FilePath);
            }
        }

        public void Dispose()
        {
            _assertNotDeleted();
            ClearWorkingDirectory();
            
            // Directory.Delete without the recursive flag throws if anything beyond the four
            // cleared files remains. Deleted then stays false.
            _fileSystem.Directory.Delete(_directoryPath);
            
            Deleted = true;
        }
    }
}
