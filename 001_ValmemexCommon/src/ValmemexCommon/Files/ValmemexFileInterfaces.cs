/*
 * Declares how a caller gets shared or exclusive ownership of a file as a ValmemexFileHandle, and
 * how it gives that ownership back, synchronously or asynchronously.
 */
using System.Threading.Tasks;

namespace ValmemexCommon.Files
{
    public interface IValmemexFileHandleService
    {
        ValmemexFileHandle ObtainPartialOwnership(string filePath);
        ValmemexFileHandle ObtainExclusiveOwnership(string filePath);
    }

    public interface IValmemexFileHandleContainer
    {
        void RelinquishOwnership(ValmemexFileHandle fileHandle);
        Task RelinquishOwnershipAsync(ValmemexFileHandle fileHandle);
    }

    public enum FileOwnershipType
    {
        SharedOwnership,
        ExclusiveOwnership
    }
}
