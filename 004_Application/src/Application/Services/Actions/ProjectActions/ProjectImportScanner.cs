/*
 * Scans a folder tree for files an import would skip and describes each one as an ImportProblems
 * heading and message. Old-version recordings and duplicates are looked for among VCAX files, and
 * format problems among cell zip files. Each check is a predicate that opens the file through the
 * injected file system and the recording I/O service.
 */
using WellaRia.Services.Recordings;
using ValmemexCommon.Extensions;
using ValmemexCommon.Lannerel.Olhs;
using ValmemexCommon.Lannerel.Vcax;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;

namespace Application.Services.Actions.ProjectActions;

/// <summary>
/// Heading is a one-line summary naming the file; Message gives the file path with the reason.
/// </summary>
public sealed record ImportProblems(string Heading, string Message);

public partial class ProjectImportScanner
{
    private readonly IFileSystem _fileSystem;
    private readonly IRawRecordingIoService _recordingIoService;

    public ProjectImportScanner(IFileSystem fileSystem, IRawRecordingIoService recordingIoService)
    {
        _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        _recordingIoService = recordingIoService ?? throw new ArgumentNullException(nameof(recordingIoService));
    }

    /// <summary>
    /// Because this is an iterator, nothing runs until enumeration starts, so the folder check and
    /// its ArgumentException happen on the first MoveNext, not at the call. Problems are yielded in
    /// three groups (old, duplicate, bad zip), and each group walks the folder tree again.
    /// </summary>
    public IEnumerable<ImportProblems> ScanFolderForImportProblems(DirectoryInfo folder)
    {
        if (folder == null || !_fileSystem.Directory.Exists(folder.FullName))
        {
            throw new ArgumentException("Supplied folder does not exist", nameof(folder));
        }

        IEnumerable<FileInfo> oldVersionRecs = folder.EnumerateFilesRecursively(Constants.VCAX_EXTENSION,
            _isOldRecordingFile);
        foreach (FileInfo oldRecord in oldVersionRecs)
        {
            yield return new ImportProblems($"Skipped old recording {oldRecord.Name}",
                $"{oldRecord} is from an older version and cannot be imported");
        }

        IEnumerable<FileInfo> duplicateRecordings =
            folder.EnumerateFilesRecursively(Constants.VCAX_EXTENSION, _isDuplicateRecordingFile);
        foreach (FileInfo duplicate in duplicateRecordings)
        {
            yield return new ImportProblems($"Skipped duplicate recording {duplicate.Name}",
                $"{duplicate} is a duplicate of a recording that has already been imported into this or another project");
        }

        IEnumerable<FileInfo> badFiles = folder.EnumerateFilesRecursively(Constants.CELL_ZIP_EXTENSION, _isBadZipFile);
        foreach (FileInfo bad in badFiles)
        {
            yield return new ImportProblems($"Skipped bad recording {bad.Name}",
                $"{bad} is in the wrong format and cannot be imported");
        }
    }

    /// <summary>
    /// Reports a cell zip as bad when it opens but lacks the VCAX entry. Failures to open the
    /// stream or the archive are not caught here and reach whoever enumerates the scan.
    /// </summary>
    private bool _isBadZipFile(FileInfo file)
    {
        using Stream zipStream = _fileSystem.File.OpenRead(file.FullName);
        using IZipArchiveEntryReader zipArchiveReader = _recordingIoService.OpenZipArchiveForReading(zipStream, false);
        return !zipArchiveReader.EntryExists(Constants.VCAX_ENTRY_NAME);
    }

    private bool _isOldRecordingFile(FileInfo info)
    {
        using Stream fileStream = _fileSystem.File.OpenRead(info.FullName);
        using IVcaxReader reader = _recordingIoService.OpenVcaxForReading(fileStream);

        // Only old flown recordings that are not lab chip files are reported. Any other trace
        // version, or an old one from a lab chip, passes.
        if (reader.TraceVersion != TraceVersion.OldFlownRecording)
        {
            return false;
        }

        return !reader.IsLabChip;
    }
}
