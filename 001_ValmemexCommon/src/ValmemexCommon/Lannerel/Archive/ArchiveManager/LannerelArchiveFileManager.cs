/*
 * Implements IArchiveFileManager by running the external LannerelArchiveManager.exe through
 * LannerelArchiveManagerProcessHelper for each operation. A failed run becomes an exception whose
 * inner exception carries the tool's trimmed output, so callers get both a readable message and
 * the tool's own text.
 */
using ValmemexCommon.Lannerel.RecordingDetails;
using ValmemexCommon.Lannerel.Vcax;
using ValmemexCommon.Lannerel.Vcax.Exoid;
using ValmemexCommon.Lannerel.Vcax.Gen2;
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;

namespace ValmemexCommon.Lannerel.Archive.ArchiveManager
{
    public class LannerelArchiveFileManager : IArchiveFileManager
    {
        /// <summary>
        /// Builds a plain Exception with the message on the outside and the tool output as the
        /// inner exception's message. A fixed text replaces output that is null, empty or
        /// whitespace.
        /// </summary>
        private static Exception _failure(string message, string archiveManagerOutput)
        {
            var trimmedOutput = string.IsNullOrWhiteSpace(archiveManagerOutput)
                ? "LannerelArchiveManager.exe produced no output"
                : archiveManagerOutput.Trim();
            return new Exception(message, new Exception(trimmedOutput));
        }

        public bool TryExtractIgfx2File(string archivePath, string destinationPath)
        {
            // Extracts only the Processed/AnalysisGroup.igfx2 entry. Unlike the other methods
            // here, a failed run returns false instead of throwing.
            if (!LannerelArchiveManagerProcessHelper.TryExecuteExtractCommand(archivePath, destinationPath, "Processed/AnalysisGroup.igfx2")) {
                return false;
            }

            // The file is looked for directly in destinationPath, so success also depends on the
            // tool placing it there rather than under Processed.
            return File.Exists(Path.Combine(destinationPath, "AnalysisGroup.igfx2"));
        }

        public void ExtractContentsToDirectory(string archivePath, string destinationDirectory)
        {
            if (!LannerelArchiveManagerProcessHelper.TryExecuteExtractCommand(archivePath, destinationDirectory, out var output)) {
                throw _failure("The recordings could not be read from the file.", output);
            }
        }

        public void CreateArchiveFile(string newArchiveFilePath)
        {
            if (!LannerelArchiveManagerProcessHelper.TryExecuteCreateCommand(newArchiveFilePath, out var output)) {
                throw _failure("The recording file could not be created.", output);
            }
        }

        public void AddFileToArchive(string archiveFilePath, string destinationFilePath, IntPtr sourceFileHandle)
        {
            if (!LannerelArchiveManagerProcessHelper.TryExecuteAddCommand(archiveFilePath, destinationFilePath, sourceFileHandle, out var output)) {
                throw _failure("The recording could not be added to the file.", output);
            }
        }

        public int GetPageSize(string archivePath)
        {
            // Fails both when the tool exits with a non-zero code and when the last non-empty line
            // of its output is not an integer.
            if (!LannerelArchiveManagerProcessHelper.TryExecutePageSizeCommand(archivePath, out var pageSize, out var output)) {
                throw _failure("The recording file's storage format could not be determined.", output);
            }

            return pageSize;
        }

        public void ConvertToPageSize(string archivePath, int pageSize)
        {
            if (!LannerelArchiveManagerProcessHelper.TryExecuteConvertCommand(archivePath, pageSize, out var output)) {
                throw _failure("The recording file could not be converted.", output);
            }
        }
    }
}
