/*
 * Defines the integer error codes, bit flags and enumerations used with the storage and stream
 * classes, plus the delegate signatures for storage callbacks. Error codes are negative ints.
 * Attribute and search flags are powers of two that are combined with bitwise OR. Each delegate
 * receives the sending SolFSStorage and reports its outcome through ref parameters.
 */
namespace SolFS
{
    using System;

    public struct SolFSErrorCode
    {
        /// <summary>
        /// This equals errNewStorageVersion, the lowest value in the contiguous range -1 to -37.
        /// errInternalError at -200 lies outside that range, so a check against this constant does
        /// not cover it.
        /// </summary>
        public const int errLastSolFSError = -37;
        public const int errInvalidStorageFile = -1;
        public const int errInvalidPageSize = -2;
        public const int errStorageFileCorrupted = -3;
        public const int errTooManyTransactionsCommiting = -4;
        public const int errFileOrDirectoryAlreadyExists = -5;
        public const int errExistsActiveTransactions = -6;
        public const int errTagAlreadyExistInFile = -7;
        public const int errFileNotFound = -8;
        public const int errPathNotFound = -9;
        public const int errSharingViolation = -10;
        public const int errSeekBeyondEOF = -11;
        public const int errNoMoreFiles = -12;
        public const int errInvalidFileName = -13;
        public const int errStorageActive = -14;
        public const int errStorageNotActive = -15;
        public const int errInvalidPassword = -16;
        public const int errStorageReadOnly = -17;
        public const int errNoEncryptionHandlers = -18;
        public const int errOutOfMemory = -19;
        public const int errLinkDestinationNotFound = -20;
        public const int errFileIsNotSymLink = -21;
        public const int errBufferTooSmall = -22;
        public const int errBadCompressedData = -23;
        /// <summary>
        /// SolFSStream.Flush reports this value itself when it has no native handle.
        /// </summary>
        public const int errInvalidParameter = -24;
        public const int errStorageFull = -25;
        public const int errInterruptedByUser = -26;
        public const int errTagNotFound = -27;
        public const int errDirectoryNotEmpty = -28;
        public const int errHandleClosed = -29;
        public const int errInvalidStreamHandle = -30;
        public const int errFileAccessDenied = -31;
        public const int errNoCompressionHandlers = -32;
        public const int errNotImplemented = -33;
        public const int errLicenseKeyNotSet = -34;
        public const int errDriverNotInstalled = -35;
        public const int errLicenseKeyExpired = -36;
        public const int errNewStorageVersion = -37;
        public const int errInternalError = -200;
    }

    public struct SolFSFileAttribute
    {
        /// <summary>
        /// Each attribute is a distinct bit, so attrFile | attrReadOnly | attrHidden is 1 + 64 +
        /// 256 = 321.
        /// </summary>
        public const int attrFile = 1;
        public const int attrDirectory = 2;
        public const int attrDataTree = 4;
        public const int attrCompressed = 8;
        public const int attrEncrypted = 16;
        public const int attrSymLink = 32;
        public const int attrReadOnly = 64;
        public const int attrArchive = 128;
        public const int attrHidden = 256;
        public const int attrSystem = 512;
        public const int attrTemporary = 1024;
        public const int attrDeleteOnClose = 2048;
        public const int attrSecret = 4096;
        public const int attrExtAttr = 8192;
        /// <summary>
        /// -1 has every bit set, so ANDing it with any attribute combination leaves that
        /// combination unchanged.
        /// </summary>
        public const int attrAnyFile = -1;
    }

    public struct SolFSFindFileFlag
    {
        /// <summary>
        /// These are unsigned bit flags. ffEmulateFAT is bit 15 (0x8000), well apart from the low
        /// bits 1, 2 and 4 used by the other flags.
        /// </summary>
        public const uint ffNeedFullName = 1;
        public const uint ffEmulateFAT = 32768;
        public const uint ffNeedFileTimes = 2;
        public const uint ffNeedFileSize = 4;
    }

    public struct SolFSFormatFlag
    {
        public const int ffFastFormat = 1;
    }

    public struct SolFSFindByQueryFlag
    {
        public const uint fqfRecurseSubdirectories = 1;
    }

    /// <summary>
    /// The values 1 to 4 are not in declaration order, and tvtAnsiString sits apart at 100. Casting
    /// any other int to this enum yields an unnamed member.
    /// </summary>
    public enum SolFSTagValueType
    {
        tvtString = 2,
        tvtNumber = 4,
        tvtDateTime = 3,
        tvtBoolean = 1,
        tvtAnsiString = 100,
    }

    /// <summary>
    /// ecUnknown and crUnknown below are -1. SolFSStream casts these enums to uint before passing
    /// them on, which turns -1 into 4294967295.
    /// </summary>
    public enum SolFSEncryption
    {
        ecUnknown = -1,
        None = 0,
        ecAES256_SHA256 = 1,
        ecCustom256 = 2,
        DefaultPasswordStrongerVerificationStrongerStrengthAES256 = 3,
    }

    public enum SolFSCompression
    {
        crUnknown = -1,
        None = 0,
        crDefault = 1,
        crCustom = 2,
        crZLib = 3,
        crRLE = 4,
    }

    public enum StorageOpenMode
    {
        CreateNew = 0,
        somCreateAlways = 1,
        OpenExisting = 2,
        somOpenAlways = 3,
    }

    /// <summary>
    /// Stop and Result are ref parameters, so values the handler assigns are visible to the caller
    /// after it returns. Bool parameters marked U1 are marshalled as one byte.
    /// </summary>
    public delegate void SolFSProgressEvent( SolFSStorage Sender, uint Operation, uint Progress, uint Total, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool CanStop, ref bool Stop );

    /// <summary>
    /// FileHandle is passed by reference, so the handler's assignment reaches the caller. The read,
    /// write, flush, size and seek delegates take FileHandle by value.
    /// </summary>
    public delegate void SolFSCreateFileEvent( SolFSStorage Sender, string FileName, ref uint FileHandle, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool Overwrite, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool IsJournalFile, ref int Result );

    public delegate void SolFSOpenFileEvent( SolFSStorage Sender, string FileName, ref uint FileHandle, ref bool ReadOnly, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool IsJournalFile, ref int Result );

    public delegate void SolFSWriteFileEvent( SolFSStorage Sender, uint FileHandle, byte[] buffer, uint Count, ref int Result );

    public delegate void SolFSReadFileEvent( SolFSStorage Sender, uint FileHandle, byte[] buffer, uint Count, ref int Result );

    public delegate void SolFSFlushFileEvent( SolFSStorage Sender, uint FileHandle, ref int Result );

    /// <summary>
    /// Unlike most handle delegates, this one takes FileHandle by reference, so the handler can
    /// change the caller's handle value.
    /// </summary>
    public delegate void SolFSCloseFileEvent( SolFSStorage Sender, ref uint FileHandle, ref int Result );

    public delegate void SolFSGetFileSizeEvent( SolFSStorage Sender, uint FileHandle, ref ulong Size, ref int Result );

    public delegate void SolFSSetFileSizeEvent( SolFSStorage Sender, uint FileHandle, ulong NewSize, ref int Result );

    public delegate void SolFSSeekFileEvent( SolFSStorage Sender, uint FileHandle, long Offset, ushort Origin, ref int Result );

    public delegate void SolFSDeleteFileEvent( SolFSStorage Sender, string FileName, ref int Result );

    public delegate void SolFSCryptDataEvent( SolFSStorage Sender, byte[] key, byte[] data, uint ObjectID, uint PageIndex, ref int Result );

    /// <summary>
    /// OutSize is passed by reference, so the handler can report the produced size back alongside
    /// Result.
    /// </summary>
    public delegate void SolFSCompressDataEvent( SolFSStorage Sender, byte[] inData, byte[] outData, ref int OutSize, uint CompressionLevel, ref int Result );

    public delegate void SolFSDecompressDataEvent( SolFSStorage Sender, byte[] inData, byte[] outData, ref int OutSize, ref int Result );

    public delegate void SolFSCalculateHashEvent( SolFSStorage Sender, byte[] buffer, byte[] hashBuffer, ref int Result );

    /// <summary>
    /// Valid is passed by reference next to Result, so the hash outcome and the call's status are
    /// reported separately.
    /// </summary>
    public delegate void SolFSValidateHashEvent( SolFSStorage Sender, byte[] buffer, byte[] hashBuffer, ref bool Valid, ref int Result );
} //SolFS
