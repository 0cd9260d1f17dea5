/*
 * Declares the operations on an open archive: extracting its contents, adding a recording together
 * with its details file, converting it for faster reading, copying, moving (reporting the new
 * path), and deleting it while disposing it.
 */
using System;
using ValmemexCommon.Lannerel.RecordingDetails;
using ValmemexCommon.Lannerel.Vcax;

namespace ValmemexCommon.Lannerel.Archive
{
    public interface IArchiveFile : IDisposable
    {
        ArchiveContents ExtractArchiveContents();
        void AddRecording(IVcaxFile vcaxFile, IGen2RecordingDetailsXmlV1File recordingDetailsFile);
        bool CanBeConvertedForFasterReading { get; }
        void ConvertForFasterReading();
        void CopyTo(string destinationDirectoryPath);
        bool TryMoveTo(string destinationDirectoryPath, out string destinationFilePath);
        void DisposeAndDelete();
    }

    public interface IExoidLannerelArchiveFile : IArchiveFile
    {
        bool IsProcessedByIds1();
    }
}
