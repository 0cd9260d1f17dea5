/*
 * Runs LannerelArchiveManager.exe from the application base directory with a command word and
 * quoted arguments. It reports success as a bool together with the combined standard output and
 * error text, and every public command has an overload that drops the output. Each run is bounded
 * by a two-minute timeout, after which the process is killed. Exceptions during the run are caught
 * and returned as false, with the exception message added to the output.
 */
using ValmemexCommon.Files.FileHelpers;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace ValmemexCommon.Lannerel.Archive.ArchiveManager
{
    public static class LannerelArchiveManagerProcessHelper
    {
        private static readonly TimeSpan ArchiveManagerTimeout = TimeSpan.FromMinutes(2);

        private static string _quoteArgument(string arg)
        {
            // Counts the trailing backslashes and doubles them so the closing quote is not read as
            // escaped; for example, C:\dir\ becomes "C:\dir\\".
            var trailingBackslashes = arg.Length - arg.TrimEnd('\\').Length;
            return "\"" + arg + new string('\\', trailingBackslashes) + "\"";
        }

        private static bool _tryExecuteCommand(string command, string[] commandArgs, out string output)
        {
            // For example, the command page-size with the path C:\a.lannerel gives the argument
            // string page-size "C:\a.lannerel".
            var value = command + " " + string.Join(" ", commandArgs.Select(_quoteArgument));
            return TryExecuteProcess(AppContext.BaseDirectory + "LannerelArchiveManager.exe", value, ArchiveManagerTimeout,
                out output);
        }

        internal static bool TryExecuteProcess(string fileName, string arguments, TimeSpan timeout, out string output)
        {
            var outputBuilder = new StringBuilder();

            try {
                using var process =
                    Process.Start(new ProcessStartInfo {
                        RedirectStandardError = true,
                        RedirectStandardOutput = true,
                        Arguments = arguments,
                        FileName = fileName,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        CreateNoWindow = true,
                        UseShellExecute = false
                    });

                // Standard output and error are appended to one builder from event threads, so
                // every append and read takes a lock on it. Null data marks the end of a stream
                // and is skipped.
                process!.OutputDataReceived += (_, e) => {
                    if (e.Data == null) {
                        return;
                    }

                    lock (outputBuilder) {
                        outputBuilder.AppendLine(e.Data);
                    }
                };

                process.ErrorDataReceived += (_, e) => {
                    if (e.Data == null) {
                        return;
                    }

                    lock (outputBuilder) {
                        outputBuilder.AppendLine(e.Data);
                    }
                };

                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                // The two-minute timeout becomes 120000 milliseconds. On expiry the process is
                // killed and waited for before the output is read, and the run counts as failed.
                if (!process.WaitForExit((int)timeout.TotalMilliseconds)) {
                    process.Kill();
                    process.WaitForExit();

                    lock (outputBuilder) {
                        outputBuilder.AppendLine(
                            $"{Path.GetFileName(fileName)} did not finish within {timeout.TotalSeconds:F0} seconds and was stopped.");
                        output = outputBuilder.ToString();
                    }

                    return false;
                }

                // WaitForExit(timeout) doesn't guarantee all async output events have fired
                process.WaitForExit();

                lock(outputBuilder){
                    output = outputBuilder.ToString();
                }

                // Success means the tool exited with code 0; the output is returned either way.
                return process.ExitCode == 0;
            } catch (Exception e) {
                lock(outputBuilder){
                    outputBuilder.AppendLine(e.Message);
                    output = outputBuilder.ToString();
                }

                return false;
            }
        }

        public static bool TryExecuteCreateCommand(string destinationArchivePath, out string output) =>
            _tryExecuteCommand("create", new[] { destinationArchivePath }, out output);

        public static bool TryExecuteCreateCommand(string destinationArchivePath) =>
            TryExecuteCreateCommand(destinationArchivePath, out _);

        public static bool TryExecuteExtractCommand(string archiveFilePath, string destinationDirectoryPath,
            out string output, string? sourceFilePath = null)
        {
            string[] args = sourceFilePath != null
                ? new[] { archiveFilePath, destinationDirectoryPath, sourceFilePath }
                : new[] { archiveFilePath, destinationDirectoryPath };

            return _tryExecuteCommand("extract", args, out output);
        }

        public static bool TryExecuteExtractCommand(string archiveFilePath, string destinationDirectoryPath,
            string? sourceFilePath = null) =>
            TryExecuteExtractCommand(archiveFilePath, destinationDirectoryPath, out _, sourceFilePath);

        public static bool TryExecuteAddCommand(string archiveFilePath, string destinationFilePath,
            IntPtr sourceFileHandle, out string processOutput)
        {
            // The scope is disposed at method return, after the child process has exited or been
            // killed. The handle is passed to the tool as its numeric value after --handle.
            using var inheritableHandleScope = new InheritableHandleScope(sourceFileHandle);
            return _tryExecuteCommand("add", new[] { "--handle", archiveFilePath, destinationFilePath, sourceFileHandle.ToString() },
                out processOutput);
        }
        
        public static bool TryExecuteAddCommand(string archiveFilePath, string destinationFilePath,
            IntPtr sourceFileHandle) =>
            TryExecuteAddCommand(archiveFilePath, destinationFilePath, sourceFileHandle, out _);

        public static bool TryExecutePageSizeCommand(string archiveFilePath, out int pageSize, out string output)
        {
            pageSize = 0;
            if(!_tryExecuteCommand("page-size", new[] { archiveFilePath }, out output)) {
                return false;
            }

            return TryParsePageSize(output, out pageSize);
        }

        internal static bool TryParsePageSize(string output, out int pageSize)
        {
            pageSize = 0;
            // The last non-empty trimmed line is taken as the page size; for example, the lines
            // Reading, 4096 and a trailing empty line give 4096. Trimming also removes the
            // carriage return left when CRLF output is split on the newline only.
            var pageSizeLine = output.Split('\n')
                .Select(line => line.Trim())
                .LastOrDefault(line => line.Length > 0);
            // Returns false, with pageSize 0, when the output has no non-empty line or that line
            // is not an integer in the invariant culture.
            return pageSizeLine != null && int.TryParse(pageSizeLine, NumberStyles.Integer, CultureInfo.InvariantCulture, out pageSize);
        }

        public static bool TryExecuteConvertCommand(string archiveFilePath, int pageSize, out string output) =>
            _tryExecuteCommand("convert", new[] { archiveFilePath, pageSize.ToString(CultureInfo.InvariantCulture) }, out output);
    }
}
