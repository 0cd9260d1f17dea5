using System.Diagnostics.CodeAnalysis;
using Application.Services.Actions.ProjectItemActions;
using Application.Services.Actions.UserInputPrompts;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Projects;
using IdsInfrastructure.Services.Tabs;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;
using ValmemexCommon.Lannerel.Archive;
using ValmemexCommon.Lannerel.Archive.ArchiveManager;
using ValmemexCommon.Lannerel.Vcax;

namespace Application.Services.Actions.ProjectActions;

/// <summary>
/// Imports archive files into the open project. Problems from single archives are collected and
/// shown once at the end, so one bad archive does not stop the rest. A per-call session number ties
/// the created recordings to the plot tab the user chose.
/// </summary>
public class ImportRecordingsAction(
    ICreateRecordingAction createRecordingAction,
    IArchiveFileFactory archiveFileFactory,
    IErrorDialogWindowService errorDialogWindowService,
    IImportRecordingsWindowService importRecordingsWindowService,
    ILoadingPromptDialogWindowService loadingPromptDialogWindowService,
    IUserConvertArchivePrompt userConvertArchivePrompt,
    IUserKeepCancelledImportPrompt userKeepCancelledImportPrompt,
    IUserChooseImportPlotPrompt userChooseImportPlotPrompt,
    IImportPlotTargets importPlotTargets,
    ProjectItemDeleter projectItemDeleter,
    IProjectContext projectContext,
    ILogger<ImportRecordingsAction> logger)
    : IImportRecordingsAction
{
    /// <summary>
    /// Numbers each import, so that each gets its own plot-target assignment.
    /// </summary>
    private int _importSession;

    /// <summary>
    /// ExecuteAsync throws when this is false, so callers should check it first.
    /// </summary>
    public bool CanExecute()
    {
        return projectContext.ProjectContextIsSet;
    }

    /// <summary>
    /// Opens a "select LANNEREL file" prompt and imports the selected file (or files) into the current project.
    /// </summary>
    public async Task ExecuteAsync()
    {
        if (!CanExecute())
        {
            throw new InvalidOperationException("Cannot import recordings with no project open.");
        }

        // The whole flow runs off the calling thread, and the dialogs are awaited from inside the
        // background task.
        await Task.Run(async () =>
        {
            // Declared outside the try so the summary can be shown after the finally has closed
            // the loading dialog. It stays null when the user backs out at a prompt or when an
            // exception is caught.
            ImportProblems? problems = null;
            CancellationTokenSource? cancellation = null;
            try
            {
                logger.LogInformation("Prompting user to select LANNEREL file to import recordings from...");
                IEnumerable<string>? archiveFilePaths = await importRecordingsWindowService.OpenDialogWindowAsync();
                if (archiveFilePaths == null)
                {
                    logger.LogInformation("User cancelled the import recordings prompt.");
                    return;
                }

                ImportPlotChoice plotChoice = await userChooseImportPlotPrompt.PromptUserForImportPlotAsync();
                if (plotChoice.Kind == ImportPlotChoiceKind.Cancelled)
                {
                    logger.LogInformation("User cancelled the import at the choice of plot.");
                    return;
                }

                await loadingPromptDialogWindowService.ShowLoadingPromptDialog("Importing Recordings...");
                // Created only after the loading dialog is shown, then handed to it so its cancel
                // button can stop the import. It stays null if the user backed out earlier, which
                // is why the dispose is null-conditional.
                cancellation = new CancellationTokenSource();
                loadingPromptDialogWindowService.AllowCancellation(cancellation);
                problems = await ImportArchiveFilesAsync(archiveFilePaths, checkForDuplicates: true,
                    cancellation.Token, plotChoice.Tab);
            }
            catch (Exception e)
            {
                // Closed here so the error dialog does not sit under it. The finally calls close
                // again, so closing must cope with an already closed dialog.
                loadingPromptDialogWindowService.CloseLoadingPromptDialog();
                logger.LogError(e, "Error occurred while importing recordings from archive.");
                await errorDialogWindowService.OpenDialogWindowAsync(
                    "Error Importing Recordings from archive", e);
            }
            finally
            {
                loadingPromptDialogWindowService.CloseLoadingPromptDialog();
                cancellation?.Dispose();
            }

            // Shown after the try/finally, so the loading dialog is already closed and the token
            // disposed by the time the summary appears.
            if (problems != null)
            {
                await errorDialogWindowService.OpenDialogWindowAsync(problems.Heading, problems.Message);
            }
        });
    }

    /// <summary>
    /// Programmatically imports the given archive(s) into the currently open project.
    /// The loading dialog in the UI context is kept updated as the archives are processed.
    /// If the user cancels the import partway through, any problems found so far will still be returned.
    /// </summary>
    /// <param name="archiveFilePaths">The paths of the archive files to read recordings from.</param>
    /// <param name="checkForDuplicates">Whether the new recordings should be checked against existing recordings in the project.</param>
    /// <param name="cancellationToken">A token that can cancel the whole import between recordings.</param>
    /// <param name="targetPlotTab">
    /// The specific plot tab the recordings' plots should be created on. Null sets no target tab.
    /// </param>
    /// <returns>The problems the import ran into (failed archives and un-convertible archives), or null if everything went fine.</returns>
    public async Task<ImportProblems?> ImportArchiveFilesAsync(IEnumerable<string> archiveFilePaths,
        bool checkForDuplicates, CancellationToken cancellationToken, TabHandle? targetPlotTab = null)
    {
        // Each call takes a fresh number, so a target tab set for one import never applies to
        // another. The same number goes to every CreateRecording call of this import. With no tab
        // given, nothing is registered for the session.
        int importSession = ++_importSession;
        if (targetPlotTab is { } tab)
        {
            importPlotTargets.SetTargetTab(importSession, tab);
        }
        // Materialised once so Count and indexing stay stable and the source is enumerated only
        // once.
        List<string> archiveFilePathList = archiveFilePaths.ToList();
        // Stays null until the user picks "apply to remaining archives". After that the answer is
        // reused for the later convertible archives of this call only.
        bool? rememberedConvertChoice = null;
        List<FailedArchive> failedArchives = [];
        List<string> unconvertedArchiveNames = [];
        bool cancelled = false;
        // Every recording created so far, in import order, so that a cancelled run
        // can offer to remove them.
        List<Recording> importedRecordings = [];
        // The !cancelled condition ends the outer loop after a cancel inside the recording loop.
        // The token check below covers a cancel between archives.
        for (int archiveIndex = 0; archiveIndex < archiveFilePathList.Count && !cancelled; archiveIndex++)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                logger.LogInformation($"Import cancelled by the user after {archiveIndex} of " +
                                      $"{archiveFilePathList.Count} archive(s).");
                cancelled = true;
                break;
            }
            string archiveFilePath = archiveFilePathList[archiveIndex];
            // For example, the second of three files gets "File 2 of 3: ", and a single file gets
            // no prefix.
            string archiveProgressPrefix = archiveFilePathList.Count > 1
                ? $"File {archiveIndex + 1} of {archiveFilePathList.Count}: "
                : "";
            int recordingsCreatedFromArchive = 0;
            try
            {
                logger.LogInformation($"Opening archive with path {archiveFilePath}...");
                using IArchiveFile archive = archiveFileFactory.Open(archiveFilePath);
                if (archive is IExoidLannerelArchiveFile exoidArchive && exoidArchive.IsProcessedByIds1())
                {
                    await errorDialogWindowService.OpenDialogWindowAsync("⚠️ Important notice",
                        "Files previously processed in IDS1 may produce different results when re-analysed in IDS2, depending on sample characteristics.\r\n" +
                        "In some cases, IDS1 files may have missing or corrupted raw data, which will prevent re-analysis in IDS2.");
                }
                // False for the last archive, where an "apply to remaining" answer could no longer
                // matter.
                bool moreArchivesFollow = archiveIndex < archiveFilePathList.Count - 1;
                (rememberedConvertChoice, bool conversionFailed) = await _convertArchiveIfFasterReadingPossibleAsync(
                    archive, archiveFilePath, rememberedConvertChoice, moreArchivesFollow);
                // A failed conversion does not skip the archive. It is still imported and only
                // listed as a warning.
                if (conversionFailed)
                {
                    unconvertedArchiveNames.Add(Path.GetFileName(archiveFilePath));
                }
                logger.LogInformation("Extracting contents from archive...");
                using ArchiveContents archiveContents = archive.ExtractArchiveContents();
                int recordingCount = archiveContents.RawRecordings.Count;
                int duplicateRecordingsSkipped = 0;
                for (int recordingIndex = 0; recordingIndex < recordingCount; recordingIndex++)
                {
                    IRawRecordingContents rawRecording = archiveContents.RawRecordings[recordingIndex];
                    string sampleName = rawRecording.GetRecordingInfo().SampleName;
                    logger.LogInformation($"Extracted recording contents from {sampleName}");
                    // Checked before each recording, so a cancel takes effect between recordings.
                    // The current recording is logged but not created.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        _logCancelled(archiveFilePath);
                        cancelled = true;
                        break;
                    }
                    loadingPromptDialogWindowService.SetLoadingPromptText(
                        $"{archiveProgressPrefix}Recording {recordingIndex + 1} of {recordingCount}: {sampleName}");
                    RecordingCreation creation = createRecordingAction.CreateRecording(
                        rawRecording, checkForDuplicates, importSession, cancellationToken);
                    // CreateRecording also receives the token and can report a cancel itself,
                    // partway through a recording.
                    if (creation.Result == RecordingCreationResult.Cancelled)
                    {
                        _logCancelled(archiveFilePath);
                        cancelled = true;
                        break;
                    }
                    // Any result other than Created or Cancelled is counted as a duplicate skip.
                    // Recording is expected to be non-null for Created.
                    if (creation.Result == RecordingCreationResult.Created)
                    {
                        recordingsCreatedFromArchive++;
                        importedRecordings.Add(creation.Recording!);
                    }
                    else
                    {
                        duplicateRecordingsSkipped++;
                    }
                }

                // Still shown after a cancel inside this archive. It is skipped when the archive
                // throws, because the catch jumps past it.
                if (archiveContents.InvalidRecordingsCount > 0)
                {
                    await errorDialogWindowService.OpenDialogWindowAsync("Warning",
                        $"Unable to import {archiveContents.InvalidRecordingsCount} recordings from {Path.GetFileName(archiveFilePath)} due to them being invalid");
                }

                if (duplicateRecordingsSkipped > 0)
                {
                    await errorDialogWindowService.OpenDialogWindowAsync("Warning",
                        $"Skipped {duplicateRecordingsSkipped} recording(s) from {Path.GetFileName(archiveFilePath)} because they already exist in this project");
                }
            }
            catch (Exception e)
            {
                // Recordings created before the error stay in the project and in
                // importedRecordings. The count only labels the archive as partially imported. An
                // exception from a warning dialog above also lands here.
                logger.LogError(e, $"Error occurred while importing archive {archiveFilePath} " +
                                   $"({recordingsCreatedFromArchive} recording(s) created before the error).");
                failedArchives.Add(new FailedArchive(Path.GetFileName(archiveFilePath), e.Message, recordingsCreatedFromArchive));
                // We do not return here so that the next archive can still be imported.
            }
        }

        // When the recordings imported before a cancel are removed, no failed archive
        // reports a partial import any more.
        if (cancelled && await _settleCancelledImportAsync(importedRecordings))
        {
            // FailedArchive is an immutable record, so each entry is replaced by a copy with a
            // zero count. This drops the "partially imported" wording from the summary.
            failedArchives = failedArchives.Select(failed => failed with { RecordingsImported = 0 }).ToList();
        }

        logger.LogInformation("Finished importing recordings from archive.");
        // Null only when no archive failed and every conversion the user chose succeeded. A cancel
        // on its own yields null.
        return failedArchives.Count > 0 || unconvertedArchiveNames.Count > 0
            ? _describeImportProblems(failedArchives, unconvertedArchiveNames)
            : null;
    }

    /// <summary>
    /// Asks the user whether to keep the recordings created before the import was cancelled,
    /// and deletes them if not.
    /// </summary>
    /// <returns>Whether the partial imports were removed (true) or kept or absent (false).</returns>
    private async Task<bool> _settleCancelledImportAsync(IReadOnlyList<Recording> importedRecordings)
    {
        // Nothing was created, so there is nothing to ask about. False leaves the partial-import
        // counts as they are.
        if (importedRecordings.Count == 0)
        {
            return false;
        }
        if (await userKeepCancelledImportPrompt.PromptUserToKeepImportedRecordingsAsync(importedRecordings.Count))
        {
            logger.LogInformation(
                $"User kept the {importedRecordings.Count} recording(s) imported before the cancel.");
            return false;
        }
        // Recordings that could not be deleted are reported to the user below.
        IReadOnlyList<ProjectItemDeleter.Failure<Recording>> stuck =
            projectItemDeleter.DeleteEach<Recording>(importedRecordings, recording => recording.SampleName);
        logger.LogInformation($"Removed {importedRecordings.Count - stuck.Count} of the {importedRecordings.Count} " +
            "recording(s) imported before the cancel.");
        if (stuck.Count > 0)
        {
            await errorDialogWindowService.OpenDialogWindowAsync("Error Removing Recordings",
                "These recordings could not be removed and are kept:\r\n" +
                string.Join("\r\n", stuck.Select(failure => $"• {failure.Item.SampleName}")));
        }
        // True whenever the user chose removal, even if some recordings could not be deleted.
        return true;
    }

    private void _logCancelled(string archiveFilePath)
    {
        logger.LogInformation($"Import cancelled by the user while importing {Path.GetFileName(archiveFilePath)}.");
    }

    /// <summary>
    /// Turns the import's failed archives and unconverted archives into the single problem
    /// summary: one heading (the more serious of the two problem kinds, when both occurred)
    /// and one message naming every single archive.
    /// </summary>
    private static ImportProblems _describeImportProblems(IReadOnlyList<FailedArchive> failedArchives,
        IReadOnlyList<string> unconvertedArchiveNames)
    {
        List<string> sections = [];
        if (failedArchives.Count > 0)
        {
            // For example, an archive that created 3 recordings before failing gets the
            // partial-import note, while one that created 0 shows only its name and message.
            IEnumerable<string> lines = failedArchives.Select(failed => failed.RecordingsImported > 0
                ? $"• {failed.FileName}: {failed.ErrorMessage} (partially imported: {failed.RecordingsImported} recording(s) were imported before the error)"
                : $"• {failed.FileName}: {failed.ErrorMessage}");
            sections.Add("These archives could not be imported:\r\n" + string.Join("\r\n", lines));
        }
        if (unconvertedArchiveNames.Count > 0)
        {
            IEnumerable<string> lines = unconvertedArchiveNames.Select(name => $"• {name}");
            sections.Add("These archives could not be converted to the current storage format and were imported as they are, so they may read slowly:\r\n" +
                         string.Join("\r\n", lines));
        }
        // A failure outranks an unconverted archive for the heading. Sections are separated by a
        // blank line.
        string heading = failedArchives.Count > 0 ? "Error Importing Recordings from archive" : "Warning";
        return new ImportProblems(heading, string.Join("\r\n\r\n", sections));
    }

    /// <summary>
    /// Converts the archive in place to the current storage format, if it can be (speeds up reading it
    /// in IDS). Asks the user for permission unless an earlier answer in this import was to be applied
    /// to the remaining archives.
    /// </summary>
    /// <returns>
    /// The updated remembered choice, and whether conversion failed, so the archive was imported
    /// as it is and reading it may be slower.
    /// </returns>
    private async Task<(bool? RememberedChoice, bool ConvertFailed)> _convertArchiveIfFasterReadingPossibleAsync(
        IArchiveFile archive, string archiveFilePath, bool? rememberedChoice, bool moreArchivesFollow)
    {
        // An archive that cannot be converted neither prompts the user nor changes the remembered
        // choice.
        if (!archive.CanBeConvertedForFasterReading)
        {
            return (rememberedChoice, false);
        }
        string archiveFileName = Path.GetFileName(archiveFilePath);
        bool convert;
        if (rememberedChoice.HasValue)
        {
            convert = rememberedChoice.Value;
            logger.LogInformation(
                $"Archive {archiveFileName} can be converted; using the user's earlier answer for this import: {convert}.");
        }
        else
        {
            logger.LogInformation($"Archive {archiveFileName} can be converted to speed up imports in IDS.");
            ConvertArchivePromptResult prompt =
                await userConvertArchivePrompt.PromptUserToConvertArchiveAsync(archiveFileName, moreArchivesFollow);
            convert = prompt.Convert;
            // The answer is remembered only when the user asks for it. Otherwise the next
            // convertible archive prompts again.
            if (prompt.ApplyToRemainingArchives)
            {
                rememberedChoice = convert;
            }
        }

        if (!convert)
        {
            logger.LogInformation("Archive not converted.");
            return (rememberedChoice, false);
        }

        loadingPromptDialogWindowService.SetLoadingPromptText(
            $"Converting {archiveFileName} to the current storage format...");
        bool conversionFailed = false;
        // A failed conversion is not fatal. It is logged and reported back, and the archive is
        // then read as it is.
        try
        {
            archive.ConvertForFasterReading();
            logger.LogInformation($"Converted archive {archiveFileName} successfully.");
        }
        catch (Exception e)
        {
            // The archive is imported as it is.
            logger.LogError(e, $"Failed to convert archive {archiveFileName}; importing it as it is.");
            conversionFailed = true;
        }
        // Resets the text shown during conversion. The next recording's progress text then
        // replaces it.
        loadingPromptDialogWindowService.SetLoadingPromptText("Importing Recordings...");
        return (rememberedChoice, conversionFailed);
    }

    /// <param name="RecordingsImported">
    /// How many recordings were created from this archive before it failed.
    /// </param>
    private sealed record FailedArchive(string FileName, string ErrorMessage, int RecordingsImported);
}
