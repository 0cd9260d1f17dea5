/*
 * Gen2 variant of the archive file, which the factory uses for .idf2 archives. It only supplies
 * how an extracted vcax and details pair becomes a Gen2RecordingContents, and leaves every other
 * operation to the base.
 */
using ValmemexCommon.Lannerel.Archive.ArchiveManager;
using ValmemexCommon.Lannerel.FSManagement;
using ValmemexCommon.Lannerel.RecordingDetails;
using ValmemexCommon.Lannerel.Vcax;
using ValmemexCommon.Lannerel.Vcax.Gen2;
using ValmemexCommon.Files;
using System;

namespace ValmemexCommon.Lannerel.Archive
{
    public class Gen2LannerelArchiveFile : ArchiveFileBase
    {
        private IGen2VcaxV1OpenerFactory _vcaxFactory;
        private IRecordingDetailsOpenerFactory _recordingDetailsFactory;

        protected override bool TryCreateRawRecording(string vcaxFilePath, string recordingInfoFilePath,
            out IRawRecordingContents rawRecording)
        {
            // Both files are tracked outside the try, so any exception disposes whatever was
            // already opened and returns false. The base then counts a failed recording instead of
            // stopping the extraction.
            IGen2VcaxV1File vcaxFile = null;
            IGen2RecordingDetailsXmlV1File recordingDetailsFile = null;
            rawRecording = null;

            try {
                vcaxFile = _vcaxFactory.Open(vcaxFilePath);
                recordingDetailsFile = _recordingDetailsFactory.Open(recordingInfoFilePath);
                rawRecording = new Gen2RecordingContents(vcaxFile, recordingDetailsFile);
                return true;
            } catch (Exception) {
                vcaxFile?.Dispose();
                recordingDetailsFile?.Dispose();
                return false;
            }
        }

        public Gen2LannerelArchiveFile(IValmemexFileHandleService fileHandleService, string archiveFilePath, ITempDirectory tempDirectory, IArchiveFileManager archiveFileManager, IGen2VcaxV1OpenerFactory vcaxFactory, IRecordingDetailsOpenerFactory recordingDetailsFactory)
            : base(fileHandleService, archiveFileManager, archiveFilePath, tempDirectory)
        {
            // The base keeps the other dependencies; only the two factories are needed here.
            _vcaxFactory = vcaxFactory;
            _recordingDetailsFactory = recordingDetailsFactory;
        }
    }
}
