/*
 * Implements a readers-writers lock for one file path on three SemaphoreSlim instances, and
 * waiting writers take priority over new readers. Shared callers pass through the turnstile at
 * once; the first of them takes the write lock for the whole group, and the last one to leave
 * releases it. Exclusive callers hold both the turnstile and the write lock until they release, so
 * new shared callers queue behind them. Every obtain returns a ValmemexFileHandle, and disposing
 * it calls back into RelinquishOwnership or RelinquishOwnershipAsync according to its ownership
 * type.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ValmemexCommon.Files
{
    public class ValmemexFileHandleContainer : IValmemexFileHandleContainer
    {
        #region Using Readers-Writers Solution
        // This concurrency scheme is essentially based on the "Readers-Writers solution, when reader are waiting", 
        // from https://www.sciencedirect.com/topics/computer-science/readers-writers-problem

        private SemaphoreSlim _turnstile = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Guards _sharedOwnersCount, so that a change to the count and the matching write-lock
        /// step happen as one unit.
        /// </summary>
        private SemaphoreSlim _sharedOwnersMutex = new SemaphoreSlim(1, 1);
        private SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Number of shared handles currently out; while it is above zero, the write lock is held
        /// on their behalf.
        /// </summary>
        private int _sharedOwnersCount = 0;

        #endregion

        public string FilePath { get; }

        public ValmemexFileHandleContainer(string filePath)
        {
            FilePath = filePath;
        }

        public ValmemexFileHandle ObtainSharedOwnerShip()
        {
            // Taking the turnstile and releasing it at once lets shared callers go through
            // together, but blocks them while an exclusive caller holds it.
            _turnstile.Wait();
            _turnstile.Release();

            _sharedOwnersMutex.Wait();
            try {
                _sharedOwnersCount++;
                // The first shared owner takes the write lock while still holding the mutex, so a
                // second shared caller waits at the mutex until any current writer has finished.
                if (_sharedOwnersCount == 1) {
                    _writeLock.Wait();
                }
            } finally {
                _sharedOwnersMutex.Release();
            }

            return new ValmemexFileHandle(this, FilePath, FileOwnershipType.SharedOwnership);
        }
        public ValmemexFileHandle ObtainExclusiveOwnership()
        {
            _turnstile.Wait();
            // The turnstile is kept until release, so shared callers arriving after this one
            // cannot get ahead while the existing shared owners drain.
            _writeLock.Wait();
            return new ValmemexFileHandle(this, FilePath, FileOwnershipType.ExclusiveOwnership);
        }

        public void RelinquishOwnership(ValmemexFileHandle fileHandle)
        {
            switch (fileHandle.FileOwnershipType) {
                case FileOwnershipType.SharedOwnership:
                    _relinquishSharedOwnership();
                    break;
                case FileOwnershipType.ExclusiveOwnership:
                    _relinquishExclusiveOwnership();
                    break;
                default:
                    throw new InvalidOperationException("Unknown file ownership type");
            }
        }

        private void _relinquishSharedOwnership()
        {
            _sharedOwnersMutex.Wait();
            try {
                _sharedOwnersCount--;
                // Only the last shared owner frees the write lock: a count going from 2 to 1 keeps
                // it, and one going from 1 to 0 releases it.
                if (_sharedOwnersCount == 0) {
                    _writeLock.Release();
                }
            } finally {
                _sharedOwnersMutex.Release();
            }
        }

        private async Task _relinquishSharedOwnershipAsync()
        {
            await _sharedOwnersMutex.WaitAsync().ConfigureAwait(false);
            try {
                _sharedOwnersCount--;
                if (_sharedOwnersCount == 0) {
                    _writeLock.Release();
                }
            } finally {
                _sharedOwnersMutex.Release();
            }
        }

        private void _relinquishExclusiveOwnership()
        {
            // Frees both semaphores taken in ObtainExclusiveOwnership; nothing here awaits, so the
            // async release path reuses this method.
            _writeLock.Release();
            _turnstile.Release();
        }

        public async Task<ValmemexFileHandle> ObtainSharedOwnershipAsync()
        {
            await _turnstile.WaitAsync().ConfigureAwait(false);
            _turnstile.Release();

            await _sharedOwnersMutex.WaitAsync().ConfigureAwait(false);
            try {
                _sharedOwnersCount++;
                if (_sharedOwnersCount == 1) {
                    await _writeLock.WaitAsync().ConfigureAwait(false);
                }
            } finally {
                _sharedOwnersMutex.Release();
            }

            return new ValmemexFileHandle(this, FilePath, FileOwnershipType.SharedOwnership);
        }
        public async Task<ValmemexFileHandle> ObtainExclusiveOwnershipAsync()
        {
            await _turnstile.WaitAsync().ConfigureAwait(false);
            await _writeLock.WaitAsync().ConfigureAwait(false);
            return new ValmemexFileHandle(this, FilePath, FileOwnershipType.ExclusiveOwnership);
        }

        public async Task RelinquishOwnershipAsync(ValmemexFileHandle fileHandle)
        {
            switch (fileHandle.FileOwnershipType) {
                case FileOwnershipType.SharedOwnership:
                    await _relinquishSharedOwnershipAsync().ConfigureAwait(false);
                    break;
                case FileOwnershipType.ExclusiveOwnership:
                    _relinquishExclusiveOwnership();
                    break;
                default:
                    throw new InvalidOperationException("Unknown file ownership type");
            }
        }

        public void Dispose()
        {
            _turnstile.Dispose();
            _sharedOwnersMutex.Dispose();
            _writeLock.Dispose();
        }
    }
}
