/*
 * The manager works on archives named by path: it extracts them, creates them, adds a file read
 * through an open native handle, and reads or changes the page size. The factory opens or creates
 * archive objects.
 */
using System;

namespace ValmemexCommon.Lannerel.Archive.ArchiveManager
{
    public interface IArchiveFileManager
    {
        bool TryExtractIgfx2File(string archivePath, string destinationPath);
        void ExtractContentsToDirectory(string archivePath, string destinationDirectory);
        void CreateArchiveFile(string newArchiveFilePath);
        void AddFileToArchive(string archiveFilePath, string destinationFilePath, IntPtr sourceFileHandle);
        int GetPageSize(string archivePath);
        void ConvertToPageSize(string archivePath, int pageSize);
    }

    public interface IArchiveFileFactory
    {
        IArchiveFile Open(string archiveFilePath);
        IArchiveFile CreateNewExoidArchive(string archiveFilePath);
        IArchiveFile CreateNewPulsoidArchive(string archiveFilePath);
    }
}
