/*
 * Keeps one ValmemexFileHandleContainer per path string and forwards shared and exclusive obtain
 * and release calls to it. All callers that use the same service and the same path therefore share
 * one readers-writers lock. This class creates containers on first use and never removes them.
 * Paths are compared as exact, case-sensitive strings, so two spellings of one file get separate
 * locks.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace ValmemexCommon.Files
{
    public class ValmemexFileHandleService : IValmemexFileHandleService
    {
        private object _fileHandleContainersLock = new object();
        /// <summary>
        /// Lookups run without the lock; only creation goes through _fileHandleContainersLock, so
        /// two first callers for one path cannot end up with different containers.
        /// </summary>
        private readonly ConcurrentDictionary<string, ValmemexFileHandleContainer> _fileHandleContainers =
            new ConcurrentDictionary<string, ValmemexFileHandleContainer>();


        private void _ensureContainerExists(string filePath)
        {
            lock (_fileHandleContainersLock) {
                if (!_fileHandleContainers.TryGetValue(filePath, out var container)) {
                    container = new ValmemexFileHandleContainer(filePath);
                    _fileHandleContainers[filePath] = container;
                }
            }
        }


        public ValmemexFileHandle ObtainPartialOwnership(string filePath)
        {
            // The indexer lookup after _ensureContainerExists cannot miss, because this class
            // never removes entries.
            _ensureContainerExists(filePath);
            return _fileHandleContainers[filePath].ObtainSharedOwnerShip();
        }

        public ValmemexFileHandle ObtainExclusiveOwnership(string filePath)
        {
            _ensureContainerExists(filePath);
            return _fileHandleContainers[filePath].ObtainExclusiveOwnership();
        }

        public void RelinquishOwnerShip(ValmemexFileHandle fileHandle)
        {
            // A release needs the container created by an earlier obtain on the same service for
            // the same path; otherwise InvalidOperationException is thrown.
            if (_fileHandleContainers.TryGetValue(fileHandle.FilePath, out var container)) {
                container.RelinquishOwnership(fileHandle);
            } else {
                throw new InvalidOperationException($"No file handle container found for file path '{fileHandle.FilePath}'.");
            }
        }

        public async Task<ValmemexFileHandle> ObatainPartialOwnershipAsync(string filePath)
        {
            _ensureContainerExists(filePath);
            return await _fileHandleContainers[filePath].ObtainSharedOwnershipAsync().ConfigureAwait(false);
        }

        public async Task<ValmemexFileHandle> ObtainExclusiveOwnershipAsync(string filePath)
        {
            _ensureContainerExists(filePath);
            return await _fileHandleContainers[filePath].ObtainExclusiveOwnershipAsync().ConfigureAwait(false);
        }

        public async Task RelinquishOwnershipAsync(ValmemexFileHandle fileHandle)
        {
            if (_fileHandleContainers.TryGetValue(fileHandle.FilePath, out var container)) {
                await container.RelinquishOwnershipAsync(fileHandle).ConfigureAwait(false);
            } else {
                throw new InvalidOperationException($"No file handle container found for file path '{fileHandle.FilePath}'.");
            }
        }

        /// <summary>
        /// Disposes each container's semaphores, but the dictionary keeps its entries.
        /// </summary>
        public void Dispose()
        {
            foreach(var container in _fileHandleContainers.Values) {
                container.Dispose();
            }
        }
    }
}
