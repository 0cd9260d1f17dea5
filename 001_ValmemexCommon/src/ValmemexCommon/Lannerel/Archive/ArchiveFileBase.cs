/*
 * Base for an archive file that can extract its recordings into a temp directory, add recordings,
 * check and change its page size, copy or move itself, and clean up. Each operation first takes a
 * shared or exclusive claim on the archive path from the file handle service, then checks disposal
 * inside that claim, then calls the archive file manager. Subclasses supply TryCreateRawRecording,
 * which turns an extracted vcax and details file pair into a recording. This object owns the temp
 * directory, which Dispose or DisposeAndDelete disposes.
 */
using ValmemexCommon.Files;
using ValmemexCommon.Lannerel.Archive.ArchiveManager;
using ValmemexCommon.Lannerel.FSManagement;
using ValmemexCommon.Lannerel.RecordingDetails;
using ValmemexCommon.Lannerel.Vcax;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ValmemexCommon.Lannerel.Archive
{
    public abstract class ArchiveFileBase : IArchiveFile
    {
        private string _archiveFilePath;
        private ITempDirectory _tempDirectory;
        private IArchiveFileManager _archiveFileManager;
        private IValmemexFileHandleService _valmemexFileHandleService;
        private const int RECOMMENDED_PAGE_SIZE_BYTES = 65536;
        /// <summary>
        /// Cached result of GetPageSize; it is filled on the first read of
        /// CanBeConvertedForFasterReading and set again after a conversion.
        /// </summary>
        private int? _pageSize;

        /// <summary>
        /// Returns false instead of throwing when a pair cannot be opened; ExtractArchiveContents
        /// counts such pairs as failures.
        /// </summary>
        protected abstract bool TryCreateRawRecording(string vcaxFilePath, string recordingInfoFilePath, out IRawRecordingContents rawRecording);

        protected bool Disposed
        {
            get; private set;
        }

        private void _assertNotDisposed()
        {
            if (Disposed) { throw new ObjectDisposedException(nameof(ArchiveFileBase)); }
        }

        public ArchiveFileBase(IValmemexFileHandleService valmemexFileHandleService, IArchiveFileManager lannerelArchiveManager, string archiveFilePath,
            ITempDirectory tempDirectory)
        {
            _valmemexFileHandleService = valmemexFileHandleService;
            _tempDirectory = tempDirectory;
            _archiveFilePath = archiveFilePath;
            _archiveFileManager = lannerelArchiveManager;
        }

        public ArchiveContents ExtractArchiveContents()
        {
            using (_valmemexFileHandleService.ObtainPartialOwnership(_archiveFilePath)) {
                // Checked after the claim is granted, because another thread may have disposed the
                // object while this call was waiting.
                _assertNotDisposed();

                var tempDirectoryPath = _tempDirectory.DirectoryPath;
                _archiveFileManager.ExtractContentsToDirectory(_archiveFilePath, tempDirectoryPath);

                var recordings = new List<IRawRecordingContents>();

                // Any child path containing .vcax is reduced to its name without extension. For
                // example, a path ending in Rec1.vcax yields Rec1, from which Rec1.vcax and
                // Rec1_details.xml in the temp directory are built.
                var vcaxFileNames = _tempDirectory.ChildFilePaths
                    .Where(fileName => fileName.Contains(".vcax"))
                    .Select(Path.GetFileNameWithoutExtension);

                var failureCount = 0;

                foreach (var vcaxFileName in vcaxFileNames) {
                    var recordingInfoFileName = vcaxFileName + "_details.xml";
                    var vcaxFileName_ = vcaxFileName + ".vcax";

                    var recordingInfoFilePath = tempDirectoryPath + Path.DirectorySeparatorChar + recordingInfoFileName;
                    var vcaxFilePath = tempDirectoryPath + Path.DirectorySeparatorChar + vcaxFileName_;

                    // A failed pair adds to failureCount and the loop continues, so the result
                    // holds every recording that opened.
                    if (TryCreateRawRecording(vcaxFilePath, recordingInfoFilePath, out var recording)) {
                        recordings.Add(recording);
                    } else {
                        failureCount++;
                    }
                }

                return new ArchiveContents(recordings, failureCount);
            }
        }

        public void AddRecording(IVcaxFile vcaxFile, IGen2RecordingDetailsXmlV1File recordingDetailsFile)
        {
            // Both source files are held shared and the archive exclusive; the nested usings
            // release them in reverse order.
            using (_valmemexFileHandleService.ObtainPartialOwnership(vcaxFile.GetPath())) 
            using (_valmemexFileHandleService.ObtainPartialOwnership(recordingDetailsFile.GetPath())) 
            using (_valmemexFileHandleService.ObtainExclusiveOwnership(_archiveFilePath)) {
                _assertNotDisposed();

                // Entries go under RawData with only the source file name, so the archive does not
                // keep the source directory.
                var vcaxRelativePath = Path.Combine("RawData", Path.GetFileName(vcaxFile.GetPath()));
                var recordingDetailRelativePath = Path.Combine("RawData", Path.GetFileName(recordingDetailsFile.GetPath()));

                _archiveFileManager.AddFileToArchive(_archiveFilePath, vcaxRelativePath, vcaxFile.InheritableFileHandle);
                _archiveFileManager.AddFileToArchive(_archiveFilePath, recordingDetailRelativePath, recordingDetailsFile.InheritableFileHandle);
            }
        }

        public bool CanBeConvertedForFasterReading
        {
            get {
                using (_valmemexFileHandleService.ObtainPartialOwnership(_archiveFilePath)) {
                    _assertNotDisposed();

                    _pageSize = _pageSize ?? _archiveFileManager.GetPageSize(_archiveFilePath);
                    // True when the page size is below 65536 bytes: 4096 gives true, and 65536
                    // gives false.
                    return _pageSize < RECOMMENDED_PAGE_SIZE_BYTES;
                }
            }
        }

        public void ConvertForFasterReading()
        {
            using (_valmemexFileHandleService.ObtainExclusiveOwnership(_archiveFilePath)) {
                _assertNotDisposed();

                _archiveFileManager.ConvertToPageSize(_archiveFilePath, RECOMMENDED_PAGE_SIZE_BYTES);
                // Updating the cache makes CanBeConvertedForFasterReading return false afterwards
                // without running the tool again.
                _pageSize = RECOMMENDED_PAGE_SIZE_BYTES;
            }
        }

        public void CopyTo(string destinationDirectoryPath)
        {
            var fileName = Path.GetFileName(_archiveFilePath);
            var destinationFilePath = Path.Combine(destinationDirectoryPath, fileName);

            using (_valmemexFileHandleService.ObtainPartialOwnership(_archiveFilePath))
            using (_valmemexFileHandleService.ObtainExclusiveOwnership(destinationDirectoryPath)) {
                _assertNotDisposed();

                using (var original = File.Open(_archiveFilePath, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                    // FileMode.CreateNew throws if a file with that name already exists in the
                    // destination.
                    using (var newArchiveFile = File.Open(destinationFilePath, FileMode.CreateNew)) {
                        original.CopyTo(newArchiveFile);
                    }
                }
            }
        }

        public bool TryMoveTo(string destinationDirectoryPath, out string destinationFilePath)
        {
            var fileName = Path.GetFileName(_archiveFilePath);
            destinationFilePath = Path.Combine(destinationDirectoryPath, fileName);

            using (_valmemexFileHandleService.ObtainExclusiveOwnership(_archiveFilePath))
            using (_valmemexFileHandleService.ObtainExclusiveOwnership(destinationDirectoryPath)) {
                _assertNotDisposed();

                // Any exception from File.Move becomes false; destinationFilePath is already set
                // even in that case.
                try {
                    File.Move(_archiveFilePath, destinationFilePath);
                    return true;
                } catch (Exception) {
                    return false;
                }
            }
        }

        /// <summary>
        /// This cleans up the temp directory. This object will no longer be usable after this is called.
        /// </summary>
        public void Dispose()
        {
            // The first check fails fast. The second catches a Dispose that finished while this
            // call was waiting for the exclusive claim, so a second Dispose always throws
            // ObjectDisposedException.
            _assertNotDisposed();
            using (_valmemexFileHandleService.ObtainExclusiveOwnership(_archiveFilePath)) {
                _assertNotDisposed();

                _tempDirectory.Dispose();
                Disposed = true;

                // IMPORTANT: Don't delete the archive file used to create the archive file, as the caller may want to use it later.
            }
        }

        public void DisposeAndDelete()
        {
            _assertNotDisposed();
            using (_valmemexFileHandleService.ObtainExclusiveOwnership(_archiveFilePath)) {
                _assertNotDisposed();

                _tempDirectory.Dispose();
                Disposed = true;

                // The file is deleted after the temp directory is disposed and Disposed is set,
                // while the exclusive claim is still held.
                File.Delete(_archiveFilePath);
            }
        }
    }
}
