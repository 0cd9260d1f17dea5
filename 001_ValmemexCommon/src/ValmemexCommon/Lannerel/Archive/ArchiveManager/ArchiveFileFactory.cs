/*
 * Builds IArchiveFile objects for a path, choosing the Exoid type for the .lannerel extension and
 * the Gen2 type for .idf2, and can first create a new empty archive of either kind. Each archive
 * file it builds gets its own new FileSystem, header reader, LannerelArchiveFileManager, vcax and
 * details factories, and TempDirectory. All of them share the injected file handle service, so
 * their locks match those of its other users. The injected archive manager is used only to create
 * archive files.
 */
using ValmemexCommon.Files;
using ValmemexCommon.Lannerel.FSManagement;
using ValmemexCommon.Lannerel.RecordingDetails;
using ValmemexCommon.Lannerel.Vcax;
using ValmemexCommon.Lannerel.Vcax.Exoid;
using ValmemexCommon.Lannerel.Vcax.Gen2;
using System;
using System.IO;
using System.IO.Abstractions;

namespace ValmemexCommon.Lannerel.Archive.ArchiveManager
{
    public class ArchiveFileFactory : IArchiveFileFactory
    {
        private IValmemexFileHandleService _fileHandleService;
        private IArchiveFileManager _archiveFileManager;

        public ArchiveFileFactory(IValmemexFileHandleService fileHandleService, IArchiveFileManager archiveFileManager)
        {
            _fileHandleService = fileHandleService;
            _archiveFileManager = archiveFileManager;
        }

        /// <summary>
        /// Opens an archive file
        /// </summary>
        /// <param name="archiveFilePath">The path to the archive file</param>
        /// <exception cref="InvalidOperationException">If the file extension is not an archive file</exception>
        public IArchiveFile Open(string archiveFilePath)
        {
            var extension = Path.GetExtension(archiveFilePath);
            var fileSystem = new FileSystem();

            // The extension match is exact and case-sensitive, so .LANNEREL, or a path with no
            // extension, reaches the default case and throws.
            switch (extension) {
                case ".lannerel":
                    return _openExoidArchiveFile(archiveFilePath);
                case ".idf2":
                    return _openPulsoidArchiveFile(archiveFilePath);
                default:
                    throw new InvalidOperationException("archive file path extension not valid");
            }
        }

        public IArchiveFile CreateNewExoidArchive(string archiveFilePath)
        {
            // The exclusive claim covers the extension check, the creation and the building of the
            // object. It is released when the method returns, before the caller uses the archive.
            using (_fileHandleService.ObtainExclusiveOwnership(archiveFilePath))
            {
                // The extension is checked only after the claim is taken, so a wrong extension
                // still waits for any other holders of that path.
                if (Path.GetExtension(archiveFilePath) != ".lannerel")
                    throw new InvalidOperationException($"archive file path extension not valid: {archiveFilePath}");
                _archiveFileManager.CreateArchiveFile(archiveFilePath);

                return _openExoidArchiveFile(archiveFilePath);
            }
        }

        public IArchiveFile CreateNewPulsoidArchive(string archiveFilePath)
        {
            using (_fileHandleService.ObtainExclusiveOwnership(archiveFilePath))
            {
                if (Path.GetExtension(archiveFilePath) != ".idf2")
                    throw new InvalidOperationException($"archive file path extension not valid: {archiveFilePath}");
                _archiveFileManager.CreateArchiveFile(archiveFilePath);

                return _openPulsoidArchiveFile(archiveFilePath);
            }
        }

        private IArchiveFile _openExoidArchiveFile(string archiveFilePath)
        {
            var fileSystem = new FileSystem();
            var exoidHeaderReader = new VcaxFileHeaderService<Vcax.VcaxHeaderFormat.ExoidSettings>(fileSystem);

            return new ExoidLannerelArchiveFile(_fileHandleService, new LannerelArchiveFileManager(),
                new ExoidVcaxFactory(_fileHandleService, fileSystem, exoidHeaderReader),
                new Gen2RecordingDetailsFactory(),
                archiveFilePath, new TempDirectory());
        }


        private IArchiveFile _openPulsoidArchiveFile(string archiveFilePath)
        {
            var fileSystem = new FileSystem();
            var gen2HeaderReader = new VcaxFileHeaderService<Vcax.Gen2VcaxHeaderFormat.Gen2VcaxV1Header>(fileSystem);

            // Gen2LannerelArchiveFile takes the path and temp directory before the manager and
            // factories, in a different order from the Exoid constructor.
            return new Gen2LannerelArchiveFile(_fileHandleService, archiveFilePath, new TempDirectory(),
                new LannerelArchiveFileManager(), new Gen2VcaxV1Factory(_fileHandleService, gen2HeaderReader, fileSystem),
                new Gen2RecordingDetailsFactory());
        }
    }
}
