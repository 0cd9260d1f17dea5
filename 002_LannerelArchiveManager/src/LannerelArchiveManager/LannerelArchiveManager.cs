/*
 * Implements a command-line tool that creates, fills, reads and re-pages archive files stored in a
 * SolFS storage. Main takes the command word from the process arguments and hands the rest to one
 * handler, and each handler returns 0 on success or 1 on failure as the exit code. Every handler
 * opens an Archive in a using block, and that Archive owns one SolFSStorage until it is disposed.
 * The convert command takes the longest path. It copies every file into a new storage with larger
 * pages and hashes each file with SHA-256 as it is copied. It then reopens the new file and checks
 * every length and hash, and only after that swaps it over the original.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.Win32.SafeHandles;
using SolFS;

namespace LannerelArchiveManager
{
    /// <summary>
    /// Wraps exactly one SolFSStorage that the static factories have already opened, because the
    /// constructor is private. Dispose disposes that storage, so every caller holds an Archive in a
    /// using block.
    /// </summary>
    public class Archive: IDisposable
    {
        // The page size new archives and converted archives use.
        private const int STORAGE_PAGE_SIZE_BYTES = 65536;
        /// <summary>
        /// Chunk size of 1,048,576 bytes for streaming copies, extraction and verification, so
        /// whole files are never loaded at once except in GetFileContentsBytes.
        /// </summary>
        private const int READ_BUFFER_SIZE_BYTES = 1024 * 1024;
        /// <summary>
        /// Bit tested against StorageSearch.Attributes in _copyDirectoryTo, where a search result
        /// with this bit set is recursed into as a directory instead of copied as a file.
        /// </summary>
        private const int SOLFS_DIRECTORY_ATTRIBUTE = 2;

        /// <summary>
        /// Used only to name the archive in the too-big error of GetFileContentsBytes.
        /// </summary>
        private string _archiveFilePath;
        /// <summary>
        /// Owned by this instance and released in Dispose.
        /// </summary>
        private SolFSStorage _solFsStorage;
        
        private Archive(string archiveFilePath, SolFSStorage solFsStorage)
        {
            _archiveFilePath = archiveFilePath;
            _solFsStorage = solFsStorage;
        }

        /// <summary>
        /// Sets the registration key on every call, then builds a storage object without opening
        /// it. The caller must set ReadOnly where needed and call Open itself. Only
        /// ConvertToPageSize passes a page size other than the 65536-byte default.
        /// </summary>
        private static SolFSStorage _createStorage(string archiveFilePath, int pageSize = STORAGE_PAGE_SIZE_BYTES)
        {
            SolFSStorage.SetRegistrationKey("YOUR-SOLFS-REGISTRATION-KEY");
            return new SolFSStorage {FileName = archiveFilePath, PageSize = pageSize};
        }

        /// <summary>
        /// The page size new archives are created with.
        /// </summary>
        public static int DefaultPageSize => STORAGE_PAGE_SIZE_BYTES;

        /// <summary>
        /// The page size in bytes this archive uses.
        /// </summary>
        public int PageSize => _solFsStorage.PageSize;

        /// <summary>
        /// Create a brand new archive file at the given path and open it.
        /// </summary>
        public static Archive CreateAndOpen(string archivePath)
        {
            SolFSStorage storage = _createStorage(archivePath);
            // The storage is opened before the marker stream below can be written into it.
            storage.Open(StorageOpenMode.CreateNew);

            // Writes a root-level stream named "VCA" with the same three characters as its text,
            // unencrypted and uncompressed. The writer is disposed before the stream, so the text
            // is flushed before the stream closes.
            using (SolFSStream solStream = new SolFSStream(
                       storage,
                       "VCA",
                       true,
                       false,
                       true,
                       true,
                       true,
                       "",
                       SolFSEncryption.None,
                       0,
                       SolFSCompression.None,
                       1,
                       16))
            using (TextWriter writer = new StreamWriter(solStream))
            {
                writer.Write("VCA");
            }

            // The still-open storage passes to the Archive, which now owns it.
            return new Archive(archivePath, storage);
        }

        public static Archive Open(string archivePath, bool readOnly)
        {
            SolFSStorage storage = _createStorage(archivePath);
            // ReadOnly is assigned before Open so that the storage opens in the requested mode.
            storage.ReadOnly = readOnly;
            storage.Open(StorageOpenMode.OpenExisting);
            return new Archive(archivePath, storage);
        }

        /// <summary>
        /// Opens the archive read-only, reopening it writable if its pages are smaller than the default
        /// page size.
        /// </summary>
        public static Archive OpenForReading(string archivePath)
        {
            // Worked case: an archive with 4096-byte pages opens read-only, and 4096 < 65536, so
            // it is disposed and reopened writable. An archive with 65536-byte pages is returned
            // read-only as it is.
            Archive archive = Open(archivePath, true);
            if (archive.PageSize >= STORAGE_PAGE_SIZE_BYTES)
            {
                return archive;
            }
            // Releases the read-only storage before the same file is opened a second time.
            archive.Dispose();
            return Open(archivePath, false);
        }

        /// <summary>
        /// Rewrites the archive at archivePath with storage pages of pageSize bytes if its own pages are
        /// smaller, and returns whether anything was done. The archive is first copied to
        /// $"{archivePath}.converting" and read back from start to end as verification, and only then
        /// swapped over the original, which is moved to $"{archivePath}.before-conversion" and deleted.
        /// </summary>
        public static bool ConvertToPageSize(string archivePath, int pageSize, out int previousPageSize)
        {
            // Fixed sibling file names. A leftover .converting file from an earlier run is deleted
            // before the copy starts.
            string convertedPath = archivePath + ".converting";
            string previousPath = archivePath + ".before-conversion";
            // Timestamps are captured before the file is touched, so they can be written back once
            // File.Replace has given the archive path fresh ones.
            DateTime creationTime = File.GetCreationTime(archivePath);
            DateTime writeTime = File.GetLastWriteTime(archivePath);

            // The finally block removes the .converting file on every exit: early return false,
            // failed verification or any exception. After a successful File.Replace that file no
            // longer exists, so the finally block has nothing left to delete.
            try
            {
                List<ArchiveEntry> copiedEntries;
                // OpenForReading reopens the source writable when its pages are below 65536 bytes.
                using (Archive source = OpenForReading(archivePath))
                {
                    // previousPageSize is assigned before any return, so callers get it in both
                    // the true and the false case.
                    previousPageSize = source.PageSize;
                    // Example: a source with 4096-byte pages and a request of 65536 goes on to
                    // convert. A source with 65536-byte pages, or any request not larger than the
                    // current size, returns false and writes nothing.
                    if (previousPageSize >= pageSize)
                    {
                        return false;
                    }

                    if (File.Exists(convertedPath))
                    {
                        File.Delete(convertedPath);
                    }

                    // The target is created with the requested page size instead of the default.
                    SolFSStorage targetStorage = _createStorage(convertedPath, pageSize);
                    targetStorage.Open(StorageOpenMode.CreateNew);
                    // Disposing the target at the end of this block closes the new file before it
                    // is reopened for verification. The source is likewise closed before
                    // File.Replace touches it.
                    using (Archive target = new Archive(convertedPath, targetStorage))
                    {
                        // An empty directory string starts the recursive copy at the storage root.
                        copiedEntries = source._copyDirectoryTo(target, "");
                    }
                }

                // Read everything back from the file just written, checking lengths and content hashes.
                using (Archive converted = Open(convertedPath, true))
                {
                    // A mismatch throws InvalidDataException before File.Replace runs, so the
                    // original archive is left as it was and the finally block deletes the copy.
                    converted._verifyContains(copiedEntries);
                }

                // Moves the verified copy onto the archive path and keeps the original under the
                // .before-conversion name until the next step deletes it.
                File.Replace(convertedPath, archivePath, previousPath);
                // Failures from here on are only printed, and the method still returns true,
                // because the archive has already been replaced by this point.
                try
                {
                    File.Delete(previousPath);
                    // The replaced files get fresh timestamps, put the original ones back
                    File.SetCreationTime(archivePath, creationTime);
                    File.SetLastWriteTime(archivePath, writeTime);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Archive converted, but tidying up afterwards failed: " + ex.Message);
                }

                return true;
            }
            finally
            {
                if (File.Exists(convertedPath))
                {
                    File.Delete(convertedPath);
                }
            }
        }

        /// <summary>
        /// An empty directory means the root and gives "*". Any other directory gets the platform
        /// separator and "*" appended, for example "RawData" gives "RawData\*" on Windows.
        /// </summary>
        private static string _searchMask(string directory)
        {
            return directory.Length == 0
                ? "*"
                : directory + Path.DirectorySeparatorChar + "*";
        }

        /// <summary>
        /// Copies everything below directory from this archive into target, returning a list of the files
        /// written so they can be double checked once the new archive has been closed.
        /// </summary>
        private List<ArchiveEntry> _copyDirectoryTo(Archive target, string directory)
        {
            // Walks depth-first and returns the entries of nested directories in the order they
            // were copied. An empty directory yields an empty list.
            List<ArchiveEntry> entries = new List<ArchiveEntry>();
            StorageSearch search = new StorageSearch();
            bool found = _solFsStorage.FindFirst(_searchMask(directory), -1, ref search);
            while (found)
            {
                // Root entries keep their bare name, and deeper entries get the full
                // separator-joined path from the root, which is the form CreateDirectory and the
                // stream constructors take.
                string path = directory.Length == 0
                    ? search.FileName
                    : directory + Path.DirectorySeparatorChar + search.FileName;
                // The directory is created in the target before recursing, so that its files have
                // a parent when they are written.
                if ((search.Attributes & SOLFS_DIRECTORY_ATTRIBUTE) != 0)
                {
                    target.CreateDirectory(path);
                    entries.AddRange(_copyDirectoryTo(target, path));
                }
                else
                {
                    entries.Add(_copyFileTo(target, path));
                }
                // The loop ends when FindNext returns false.
                found = _solFsStorage.FindNext(ref search);
            }

            return entries;
        }

        /// <summary>
        /// Copies one file and hashes the same bytes in a single pass, so the recorded hash covers
        /// exactly what was written to the target stream.
        /// </summary>
        private ArchiveEntry _copyFileTo(Archive target, string path)
        {
            using (SHA256 sha256 = SHA256.Create())
            using (SolFSStream targetStream = _createForWriting(target._solFsStorage, path))
            {
                // Each chunk is written to the target and then fed to the hash, in read order. The
                // returned length is the total number of bytes read.
                long length = _readFile(path, (buffer, count) =>
                {
                    targetStream.Write(buffer, 0, count);
                    sha256.TransformBlock(buffer, 0, count, null, 0);
                });
                // Finishing with an empty final block completes the digest, and sha256.Hash is
                // only valid after this call.
                sha256.TransformFinalBlock(new byte[0], 0, 0);
                return new ArchiveEntry(path, length, sha256.Hash);
            }
        }

        /// <summary>
        /// Reads back every file in copiedEntries and throws an InvalidDataException if its length or
        /// content hash doesn't match what was written into this archive.
        /// </summary>
        private void _verifyContains(List<ArchiveEntry> copiedEntries)
        {
            // One buffer is reused for every entry.
            byte[] buffer = new byte[READ_BUFFER_SIZE_BYTES];
            foreach (ArchiveEntry entry in copiedEntries)
            {
                using (SHA256 sha256 = SHA256.Create())
                using (SolFSStream stream = _openForReading(_solFsStorage, entry.Path))
                {
                    // The length is checked first, so a truncated or padded file fails before any
                    // hashing is done.
                    if (stream.Length != entry.Length)
                    {
                        throw new InvalidDataException(
                            $"Converted archive file {entry.Path} has length {stream.Length}, expected {entry.Length}");
                    }

                    int bytesRead;
                    while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        sha256.TransformBlock(buffer, 0, bytesRead, null, 0);
                    }

                    // A count of zero finishes the digest without adding bytes.
                    sha256.TransformFinalBlock(buffer, 0, 0);
                    // Compares the 32 digest bytes one by one against the hash recorded during the
                    // copy.
                    if (!sha256.Hash.SequenceEqual(entry.Hash))
                    {
                        throw new InvalidDataException($"Converted archive file {entry.Path} does not match the original");
                    }
                }
            }
        }

        /// <summary>
        /// Adds data from a .NET filestream into a solfsstream that opened the storage archive being modified.
        /// If the filestream passed is corrupt, the stream is closed and false is returned so the archive is
        /// not corrupt.
        /// </summary>
        public bool Add(FileStream item, string targetPath)
        {
            // Any exception while creating or filling the stream is printed and turned into false
            // instead of being thrown to the caller.
            try
            {
                using (SolFSStream archiveStream = _createForWriting(_solFsStorage, targetPath))
                {
                    // Copies from the FileStream's current position to its end. The handle form of
                    // add resets the position to 0 before calling this.
                    item.CopyTo(archiveStream);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Used by the create command for its two top-level folders and by _copyDirectoryTo to
        /// mirror directories.
        /// </summary>
        public void CreateDirectory(string directoryPath)
        {
            _solFsStorage.CreateDirectory(directoryPath);
        }

        /// <summary>
        /// Gets file with the given path and returns the data there in byte format.
        /// </summary>
        public byte[] GetFileContentsBytes(string path)
        {
            // Loads the whole file into one array.
            using (SolFSStream solStream = _openForReading(_solFsStorage, path))
            {
                // An array can hold at most int.MaxValue (2,147,483,647) bytes, so longer files
                // are refused. The message names the archive, not the file inside it.
                if (solStream.Length > int.MaxValue)
                {
                    throw new Exception($"Archive file: {_archiveFilePath} is too big");
                }

                int bytesToRead = (int) solStream.Length;
                int bytesRead = 0;
                byte[] buffer = new byte[solStream.Length];

                // Read may return fewer bytes than asked for, so the loop advances the offset. A
                // zero return before the full length throws rather than handing back a partly
                // filled buffer.
                while (bytesToRead > 0)
                {
                    int readBytes = solStream.Read(buffer, bytesRead, bytesToRead);
                    if (readBytes == 0)
                    {
                        throw new EndOfStreamException($"Archive file {path} ended after {bytesRead} of {buffer.Length} bytes");
                    }
                    bytesRead += readBytes;
                    bytesToRead -= readBytes;
                }

                return buffer;
            }
        }

        /// <summary>
        /// Lists the files in the given archive path's directory.
        /// </summary>
        public List<string> ListFilesAtPath(string path)
        {
            // Returns bare names, not paths, of every entry the search finds, both files and
            // directories, because no attribute is checked. Example: "RawData" searches
            // "RawData\*" on Windows.
            List<string> fileNames = new List<string>();
            StorageSearch foundDocumentDirs = new StorageSearch();
            bool itemFound = _solFsStorage.FindFirst($"{path}{Path.DirectorySeparatorChar}*", -1, ref foundDocumentDirs);

            while (itemFound)
            {
                fileNames.Add(foundDocumentDirs.FileName);
                itemFound = _solFsStorage.FindNext(ref foundDocumentDirs);
            }

            return fileNames;
        }

        /// <summary>
        /// Extracts file from given source path in archive to the given output directory,
        /// keeping the source file's name exactly the same.
        /// </summary>
        /// <param name="sourcePath">Source directory of file we want to extract</param>
        /// <param name="targetPath">Directory we want to extract the file to, keeping original sourc file name</param>
        /// <param name="fileName">Name of file to extract</param>
        public bool ExtractFileToPath(string fileName, string sourcePath, string targetPath)
        {
            try
            {
                // The archive path is sourcePath, separator and fileName, and the output is
                // targetPath, separator and the same fileName. File.Create overwrites an existing
                // output file.
                using (SolFSStream solFsStream = _openForReading(_solFsStorage, $"{sourcePath}{Path.DirectorySeparatorChar}{fileName}"))
                using (FileStream fsStream = File.Create($"{targetPath}{Path.DirectorySeparatorChar}{fileName}"))
                {
                    // The byte count returned by _readStream is not needed here.
                    _readStream(solFsStream, (buffer, count) => fsStream.Write(buffer, 0, count));
                    fsStream.Flush();
                }

                // Missing source files, unwritable targets and read errors all end up as a printed
                // message and false, so the extract-all loop can go on to other files.
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Could not extract {sourcePath}{Path.DirectorySeparatorChar}{fileName}: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Every read in this class goes through here: GetFileContentsBytes, extraction, the
        /// conversion copy and verification.
        /// </summary>
        private static SolFSStream _openForReading(SolFSStorage storage, string path)
        {
            return new SolFSStream(
                storage,
                path,
                false,
                true,
                false,
                true,
                true,
                "password",
                SolFSEncryption.DefaultPasswordStrongerVerificationStrongerStrengthAES256,
                0);
        }

        /// <summary>
        /// Used by Add and the conversion copy, and writes streams with no encryption.
        /// </summary>
        private static SolFSStream _createForWriting(SolFSStorage storage, string path)
        {
            return new SolFSStream(
                storage,
                path,
                true,
                true,
                true,
                true,
                true,
                "",
                SolFSEncryption.None,
                0);
        }

        /// <summary>
        /// Reads a file out of this archive, passing each chunk read to write, and returns the number of
        /// bytes read.
        /// </summary>
        private long _readFile(string path, Action<byte[], int> write)
        {
            // The stream is disposed once the chunk loop has finished.
            using (SolFSStream solStream = _openForReading(_solFsStorage, path))
            {
                return _readStream(solStream, write);
            }
        }

        /// <summary>
        /// The same buffer is passed on every call, and only its first count bytes are valid, so
        /// the callback must use the data before it returns. Example: a 2.5 MiB file gives calls of
        /// 1 MiB, 1 MiB and 0.5 MiB and returns 2,621,440.
        /// </summary>
        private static long _readStream(SolFSStream stream, Action<byte[], int> write)
        {
            byte[] buffer = new byte[READ_BUFFER_SIZE_BYTES];
            long totalBytesRead = 0;
            int bytesRead;
            while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                write(buffer, bytesRead);
                totalBytesRead += bytesRead;
            }
            return totalBytesRead;
        }

        /// <summary>
        /// Disposes the owned storage. The Archive must not be used afterwards.
        /// </summary>
        public void Dispose()
        {
            _solFsStorage.Dispose();
        }
    }

    /// <summary>
    /// A file that was copied into an archive, along with what's needed to double check the copy later.
    /// </summary>
    public class ArchiveEntry
    {
        /// <summary>
        /// The hash is the SHA-256 of the bytes as written. The setters are private, so other code
        /// can only read the values.
        /// </summary>
        public ArchiveEntry(string path, long length, byte[] hash)
        {
            Path = path;
            Length = length;
            Hash = hash;
        }

        public string Path { get; private set; }
        public long Length { get; private set; }
        public byte[] Hash { get; private set; }
    }

    /// <summary>
    /// Holds the command handlers and the Main entry point that chooses between them.
    /// </summary>
    public class LannerelArchiveManager
    {
        /// <summary>
        /// The default page size shown in the convert help comes from Archive.DefaultPageSize, so
        /// the help text follows that constant.
        /// </summary>
        private static void _printHelpMessage()
        {
            Console.Write(
                $"Usage:\n" +
                $"LannerelArchiveManager.exe create <archive_file_path>\n" +
                $"LannerelArchiveManager.exe add <archive_file_path> <destination_file_path> <source_file_path>\n" +
                $"LannerelArchiveManager.exe add --handle <archive_file_path> <destination_file_path> <source_file_handle>\n" +
                $"LannerelArchiveManager.exe extract <archive_file_path> <destination_directory_path> [<source_file_path>]\n" +
                $"LannerelArchiveManager.exe page-size <archive_file_path>\n" +
                $"LannerelArchiveManager.exe convert <archive_file_path> [<page_size>]\n" +
                $"\n" +
                $"Commands:\n" +
                $"   * create:    Create a new lannerel archive file with path specified by <archive_file_path>. Also creates necessary internal directory structure.\n" +
                $"\n" +
                $"   * add:       Add file specified by <source_file_path> to archive specified by <archive_file_path> with path specified in <destination_file_path>.\n" +
                $"                <destination_file_path> is relative to the root of the archive's file system.\n" +
                $"                With --handle the source file is given as an open file handle inherited from the parent process instead of a path.\n" +
                $"\n" +
                $"   * extract:   Extract all RECORDING files from archive at <archive_file_path> to <destination_directory_path> (keeping original file names) if \n" +
                $"                <source_file_path> is omitted. Otherwise, only extracts file at <source_file_path> to <destination_directory_path> \n" +
                $"                (keeping original source file name again).\n" +
                $"\n" +
                $"   * page-size: Print the page size in bytes of the archive at <archive_file_path>.\n" +
                $"\n" +
                $"   * convert:   Rewrite the archive at <archive_file_path> with <page_size> byte pages (default {Archive.DefaultPageSize}) when its pages are smaller.\n" +
                $"                Prints \"converted <old> -> <new>\" or \"unchanged <size>\"."
            );
        }

        /// <summary>
        /// Prints the page size of the archive at the given path.
        /// </summary>
        private static int _handlePageSize(List<string> args)
        {
            // Uses Open with readOnly true instead of OpenForReading, so querying never reopens a
            // small-page archive writable.
            if (args.Count != 1)
            {
                Console.WriteLine("Invalid number of arguments given to page-size command");
                _printHelpMessage();
                return 1;
            }

            try
            {
                using (Archive archive = Archive.Open(args[0], true))
                {
                    Console.WriteLine(archive.PageSize);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Rewrites an archive with larger storage pages when its own pages are smaller.
        /// </summary>
        private static int _handleConvert(List<string> args)
        {
            // Accepts the archive path, optionally followed by a page size.
            if (args.Count != 1 && args.Count != 2)
            {
                Console.WriteLine("Invalid number of arguments given to convert command");
                _printHelpMessage();
                return 1;
            }

            try
            {
                // Parsed with the invariant culture. A non-numeric size throws FormatException,
                // which is caught below and gives exit code 1. Example: "convert a.arc" uses
                // 65536.
                int pageSize = args.Count == 2 ? int.Parse(args[1], CultureInfo.InvariantCulture) : Archive.DefaultPageSize;
                // The out value is printed in both branches, for example "converted 4096 -> 65536"
                // or "unchanged 65536".
                if (Archive.ConvertToPageSize(args[0], pageSize, out int previousPageSize))
                {
                    Console.WriteLine($"converted {previousPageSize} -> {pageSize}");
                }
                else
                {
                    Console.WriteLine($"unchanged {previousPageSize}");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return 1;
            }

            return 0;
        }

        private static int _handleCreate(List<string> args)
        {
            if (args.Count != 1)
            {
                Console.WriteLine("Invalid number of arguments given to create command");
                _printHelpMessage();
                return 1;
            }

            string archivePath = args[0];
            try
            {
                using (Archive archive = Archive.CreateAndOpen(archivePath))
                {
                    // Extract-all later lists "RawData", so that folder must exist in every
                    // archive this command creates.
                    archive.CreateDirectory("Processed");
                    archive.CreateDirectory("RawData");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Handles the inherited-handle form first. Every other form must have exactly three
        /// arguments.
        /// </summary>
        private static int _handleAdd(List<string> addCommandArguments)
        {
            // "add --handle <archive_file_path> <destination_file_path> <source_file_handle>": the file
            // being archived is an open handle inherited from the parent process.
            if (addCommandArguments.Count == 4 && addCommandArguments[0] == "--handle")
            {
                try
                {
                    // The handle number is parsed as a long into an IntPtr. Passing true makes
                    // disposal close the handle, and a bad number throws and is caught below.
                    using (SafeFileHandle handle = new SafeFileHandle(new IntPtr(long.Parse(addCommandArguments[3])), true))
                    using (FileStream fileStream = new FileStream(handle, FileAccess.Read))
                    using (Archive archive = Archive.Open(addCommandArguments[1], false))
                    {
                        // An inherited handle can be positioned anywhere, and Add copies from the
                        // current position onward, so the stream is rewound first.
                        fileStream.Position = 0;
                        if (!archive.Add(fileStream, addCommandArguments[2]))
                        {
                            return 1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                    return 1;
                }

                return 0;
            }

            // Argument order here is archive, destination inside the archive, then source file.
            // The source is opened before the archive, so a missing source fails without touching
            // the archive.
            if (addCommandArguments.Count != 3)
            {
                Console.WriteLine("Invalid number of arguments given to add command");
                _printHelpMessage();
                return 1;
            }

            try
            {
                using (FileStream fileStream = File.Open(addCommandArguments[2], FileMode.Open, FileAccess.Read))
                using (Archive archive = Archive.Open(addCommandArguments[0], false))
                {
                    if (!archive.Add(fileStream, addCommandArguments[1]))
                    {
                        return 1;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Takes the archive and the output directory, plus an optional single file path inside the
        /// archive.
        /// </summary>
        private static int _handleExtract(List<string> extractCommandArguments)
        {
            if (extractCommandArguments.Count != 3 && extractCommandArguments.Count != 2)
            {
                Console.WriteLine("Invalid number of arguments given to extract command");
                _printHelpMessage();
                return 1;
            }

            try
            {
                string archivePath = extractCommandArguments[0];
                string targetPath = extractCommandArguments[1];
                string sourcePath = null;

                if (extractCommandArguments.Count == 3)
                {
                    sourcePath = extractCommandArguments[2];
                }

                bool success = true;

                // Extraction may still open the archive writable when its pages are below 65536
                // bytes.
                using (Archive archive = Archive.OpenForReading(archivePath))
                {
                    // If user hasn't given a file to extract, just extract all video files to output folder
                    if (sourcePath == null)
                    {
                        // Keeps names that contain ".vcax" anywhere and strips the last extension.
                        // Example: "cam1.vcax" becomes "cam1", which then extracts
                        // "cam1_details.xml" and "cam1.vcax".
                        IEnumerable<string> recordingNames = archive.ListFilesAtPath("RawData")
                            .FindAll(fileName => fileName.Contains(".vcax"))
                            .Select(fileName => Path.GetFileNameWithoutExtension(fileName));

                        foreach (string fileName in recordingNames)
                        {
                            // &= tries both files for every recording even after a failure, and
                            // any single failure turns the exit code into 1.
                            success &= archive.ExtractFileToPath($"{fileName}_details.xml", "RawData", targetPath);
                            success &= archive.ExtractFileToPath($"{fileName}.vcax", "RawData", targetPath);
                        }
                    }
                    else
                    {
                        // Get source directory to extract from and file name to extract from source directory
                        string targetFileName = Path.GetFileName(sourcePath);
                        // Example: "RawData\cam1.vcax" splits into directory "RawData" and name
                        // "cam1.vcax".
                        string targetSourceDirectory = Path.GetDirectoryName(sourcePath);
                        // Extract to output directory, keeping original source file name
                        success = archive.ExtractFileToPath(targetFileName, targetSourceDirectory, targetPath);
                    }
                }
                
                // A failed extraction only gives exit code 1. Exceptions thrown outside
                // ExtractFileToPath are caught below and give 1 as well.
                return success ? 0 : 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return 1;
            }
        }

        public static int Main()
        {
            // Element 0 of GetCommandLineArgs is the program itself, so a length of 1 means no
            // command was given.
            string[] programArguments = Environment.GetCommandLineArgs();

            if (programArguments.Length == 1)
            {
                Console.WriteLine("Error: No command specified");
                _printHelpMessage();
                return 1;
            }

            string command = programArguments[1];
            List<string> commandArguments = programArguments.ToList();
            // Removes the program and the command word, so each handler sees only its own
            // arguments starting at index 0.
            commandArguments.RemoveRange(0, 2);

            switch (command)
            {
                case "create":
                    return _handleCreate(commandArguments);
                
                case "add":
                    return _handleAdd(commandArguments);
                
                case "extract":
                    return _handleExtract(commandArguments);

                case "page-size":
                    return _handlePageSize(commandArguments);

                case "convert":
                    return _handleConvert(commandArguments);

                default:
                    // Unknown commands print the help text and give exit code 1, just like
                    // argument-count errors.
                    Console.WriteLine("Invalid command: " + programArguments[1]);
                    _printHelpMessage();
                    return 1;
            }
        }
    }
}
