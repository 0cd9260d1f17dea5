/*
 * Exoid variant of the archive file: it opens extracted pairs with the Exoid vcax factory and the
 * recording details factory, and can test whether the archive holds a processed
 * AnalysisGroup.igfx2 entry. It keeps its own references to the dependencies it also passes to the
 * base, because the base fields are private.
 */
using ValmemexCommon.Lannerel.Archive.ArchiveManager;
using ValmemexCommon.Lannerel.FSManagement;
using ValmemexCommon.Lannerel.RecordingDetails;
using ValmemexCommon.Lannerel.Vcax;
using ValmemexCommon.Lannerel.Vcax.Exoid;
using ValmemexCommon.Files;
using System;

namespace ValmemexCommon.Lannerel.Archive
{
    public class ExoidLannerelArchiveFile : ArchiveFileBase, IExoidLannerelArchiveFile
    {
        private IValmemexFileHandleService _fileHandleService;
        private IExoidVcaxOpenerFactory _vcaxFactory;
        private IRecordingDetailsOpenerFactory _recordingDetailsFactory;
        private IArchiveFileManager _archiveFileManager;
        private ITempDirectory _tempDirectory;
        private string _archiveFilePath;

        protected override bool TryCreateRawRecording(string vcaxFilePath, string recordingInfoFilePath,
            out IRawRecordingContents rawRecording)
        {
            // Declared before the try so the catch can dispose whichever file opened before the
            // failure, for example the vcax file when the details file fails to open. rawRecording
            // stays null, and the base counts a failure.
            IExoidVcaxFile vcaxFile = null;
            IGen2RecordingDetailsXmlV1File recordingDetailsFile = null;
            rawRecording = null;
            try {
                vcaxFile = _vcaxFactory.Open(vcaxFilePath);
                recordingDetailsFile = _recordingDetailsFactory.Open(recordingInfoFilePath);
                rawRecording = new ExoidRecordingContents(vcaxFile, recordingDetailsFile);
                return true;
            } catch (Exception) {
                vcaxFile?.Dispose();
                recordingDetailsFile?.Dispose();
                return false;
            }
        }

        public ExoidLannerelArchiveFile(IValmemexFileHandleService fileHandleService, IArchiveFileManager lannerelArchiveManager,
            IExoidVcaxOpenerFactory vcaxFactory, IRecordingDetailsOpenerFactory recordingDetailsFactory, string archiveFilePath, ITempDirectory tempDirectory)
            : base(fileHandleService, lannerelArchiveManager, archiveFilePath, tempDirectory)
        {
            _fileHandleService = fileHandleService;
            _tempDirectory = tempDirectory;
            _archiveFilePath = archiveFilePath;
            _vcaxFactory = vcaxFactory;
            _recordingDetailsFactory = recordingDetailsFactory;
            _archiveFileManager = lannerelArchiveManager;
        }

        public bool IsProcessedByIds1()
        {
            // Holds a shared claim on the archive while the single entry is extracted into the
            // same temp directory used for recordings.
            using (_fileHandleService.ObtainPartialOwnership(_archiveFilePath)) {
                return _archiveFileManager.TryExtractIgfx2File(_archiveFilePath, _tempDirectory.DirectoryPath);
            }
        }

    }
}
