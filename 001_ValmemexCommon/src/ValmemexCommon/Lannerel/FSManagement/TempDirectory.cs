/*
 * Creates a new randomly named directory under the system temp path and keeps an exclusive lock
 * file open inside it while the object lives. Dispose closes the lock and deletes the directory's
 * files and then the directory itself.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ValmemexCommon.Lannerel.FSManagement
{
    public class TempDirectory : ITempDirectory
    {
        private FileStream _lockFileStream;
        private DirectoryInfo _directoryInfo;

        private DirectoryInfo _initializeTempDirectory()
        {
            string tempDirectoryPath;
            // Draws new random names until one is free; the existence check and the create are
            // separate calls, so the name is never reserved in between.
            do
            {
                tempDirectoryPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            } while (Directory.Exists(tempDirectoryPath));

            var di = Directory.CreateDirectory(tempDirectoryPath);

            // CreateNew throws if the file already exists, and FileShare.None refuses every other
            // open of it while this stream stays open.
            _lockFileStream = new FileStream(
                Path.Combine(tempDirectoryPath, "lock"),
                FileMode.CreateNew,
                FileAccess.ReadWrite,
                FileShare.None
            );

            return di;
        }

        private void _cleanupTempDirectory(string tempDirectoryPath)
        {
            // The stream must be closed first, because the lock file is among the files deleted
            // next.
            _lockFileStream.Dispose();

            // Only top-level files are removed, and a non-recursive Directory.Delete throws if a
            // subdirectory remains.
            foreach (var file in Directory.EnumerateFiles(tempDirectoryPath))
            {
                File.Delete(file);
            }

            Directory.Delete(tempDirectoryPath);
        }

        public TempDirectory()
        {
            _directoryInfo = _initializeTempDirectory();
        }

        public string DirectoryPath
        {
            get => _directoryInfo.FullName;
        }

        public IReadOnlyList<string> ChildFilePaths
        {
            // Builds a fresh list on every read by comparing full paths with the lock stream's
            // name.
            get => new List<string>(
                Directory.EnumerateFiles(_directoryInfo.FullName)
                    .Where(p => p != _lockFileStream.Name)
            );
        }

        public void Dispose()
        {
            _cleanupTempDirectory(_directoryInfo.FullName);
        }
    }
}
