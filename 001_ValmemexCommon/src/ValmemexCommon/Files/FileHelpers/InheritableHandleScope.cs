/*
 * Makes a file handle inheritable by child processes for as long as the scope lives, and puts the
 * earlier setting back on Dispose. The constructor reads the current flags before changing them,
 * so create the scope, start the child process, then dispose it. On Windows it uses
 * GetHandleInformation and SetHandleInformation. Elsewhere it uses fcntl with F_GETFD and F_SETFD.
 * If reading or setting fails, the constructor throws a Win32Exception carrying the last P/Invoke
 * error.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ValmemexCommon.Files.FileHelpers
{
    /// <summary>
    /// While this scope lives, the given file handle is inherited by child processes started meanwhile
    /// (Windows: the handle's inherit flag; Linux and macOS: the descriptor's close-on-exec flag is cleared).
    /// Disposing puts the flag back as it was.
    /// </summary>
    public sealed class InheritableHandleScope : IDisposable
    {
        private const int F_GETFD = 1;
        private const int F_SETFD = 2;
        private const int FD_CLOEXEC = 1;
        private const uint HANDLE_FLAG_INHERIT = 1;

        private readonly IntPtr _handle;
        /// <summary>
        /// Holds the Windows handle flags cast to int, or the descriptor flags returned by F_GETFD;
        /// Dispose writes them back.
        /// </summary>
        private readonly int _previousFlags;

        public InheritableHandleScope(IntPtr handle)
        {
            _handle = handle;
            if (OperatingSystem.IsWindows()) {
                if (!GetHandleInformation(handle, out var flags) || !SetHandleInformation(handle, HANDLE_FLAG_INHERIT, HANDLE_FLAG_INHERIT)) {
                    throw new Win32Exception(Marshal.GetLastPInvokeError());
                }
                // flags was read before SetHandleInformation ran, so it is the state from before
                // the scope.
                _previousFlags = (int)flags;
            } else {
                _previousFlags = fcntl((int)handle, F_GETFD, 0);
                // Masking keeps every other descriptor flag and clears only close-on-exec; for
                // example, flags 1 become 0.
                if (_previousFlags == -1 || fcntl((int)handle, F_SETFD, _previousFlags & ~FD_CLOEXEC) == -1) {
                    throw new Win32Exception(Marshal.GetLastPInvokeError());
                }
            }
        }

        /// <summary>
        /// The return values are not checked here, so Dispose throws nothing when a restore fails.
        /// </summary>
        public void Dispose()
        {
            if (OperatingSystem.IsWindows()) {
                // The mask limits the change to the inherit bit, so only that bit of the saved
                // flags is restored; saved flags 0 clear inheritance again.
                SetHandleInformation(_handle, HANDLE_FLAG_INHERIT, (uint)_previousFlags & HANDLE_FLAG_INHERIT);
            } else {
                fcntl((int)_handle, F_SETFD, _previousFlags);
            }
        }

        /// <summary>
        /// SetLastError lets Marshal.GetLastPInvokeError read errno after a failed call.
        /// </summary>
        [DllImport("libc", SetLastError = true)]
        private static extern int fcntl(int fd, int cmd, int arg);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetHandleInformation(IntPtr hObject, out uint lpdwFlags);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetHandleInformation(IntPtr hObject, uint dwMask, uint dwFlags);
    }
}
