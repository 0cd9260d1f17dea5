/*
 * Stands for one shared or exclusive claim on a path, handed out by a container; disposing it,
 * synchronously or asynchronously, gives that claim back to the same container.
 */
using System;
using System.Threading.Tasks;

namespace ValmemexCommon.Files
{
    public class ValmemexFileHandle : IAsyncDisposable, IDisposable
    {
        private bool _disposed;
        private IValmemexFileHandleContainer _valmemexFileHandleContainer;

        public string FilePath { get; }
        public FileOwnershipType FileOwnershipType { get; }

        public ValmemexFileHandle(IValmemexFileHandleContainer valmemexFileHandleContainer, string filePath, FileOwnershipType fileOwnershipType)
        {
            _valmemexFileHandleContainer = valmemexFileHandleContainer;
            FilePath = filePath;
            FileOwnershipType = fileOwnershipType;
        }

        /// <summary>
        /// Disposing twice throws ObjectDisposedException. The flag is set only after the container
        /// accepts the release, so a failed release leaves the handle undisposed.
        /// </summary>
        public void Dispose()
        {
            if (_disposed) { throw new ObjectDisposedException(nameof(ValmemexFileHandle)); }
            _valmemexFileHandleContainer.RelinquishOwnership(this);
            _disposed = true;
        }

        public async ValueTask DisposeAsync()
        {
            if (_disposed) { throw new ObjectDisposedException(nameof(ValmemexFileHandle)); }
            await _valmemexFileHandleContainer.RelinquishOwnershipAsync(this);
            _disposed = true;
        }
    }
}
