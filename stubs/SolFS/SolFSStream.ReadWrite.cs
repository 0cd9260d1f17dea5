// Stand-in for the commercial SolFS library (SolFS 5 .NET, not served): the other part of SolFSStream
// (its first part is 003_SolFS5NET135/src/SolFS/SolFSStream.cs), written from its callers.
// Reads and writes go page by page to the stand-in's SolFSStorage.
namespace SolFS
{
    using System;
    using System.IO;

    public partial class SolFSStream
    {
        /// <summary>
        /// This stub ignores the password, encryption, compression, sharing and cluster arguments
        /// and only opens the file through its storage; SolFS itself uses them to encrypt, compress
        /// and lock the file it creates or opens.
        /// </summary>
        private unsafe void InternalCreate( SolFSStorage storage, string fileName, bool createNew, bool openExisting, bool truncate, bool readEnabled, bool writeEnabled, bool shareDenyRead, bool shareDenyWrite, string password, uint encryption, int reserved, SolFSCompression compression, uint compressionLevel, ushort pagesPerCluster )
        {
            m_Stream = storage.OpenFile( fileName, createNew, openExisting, truncate, writeEnabled );
            m_Storage = storage;
            m_Closed = false;
            m_Position = 0;
            m_CanRead = readEnabled;
            m_CanWrite = writeEnabled;
        }

        private unsafe StorageOpenFile OpenFile {
            get {
                if (m_Storage == null || !m_Storage.Active)
                    NativeMethods.CheckError( SolFSErrorCode.errStorageNotActive );
                return StorageOpenFile.FromHandle( m_Stream );
            }
        }

        private void CheckClosed()
        {
            if (m_Closed)
                throw new ObjectDisposedException( nameof(SolFSStream) );
        }

        public override long Length {
            get {
                CheckClosed();
                return OpenFile.Entry.Length;
            }
        }

        public override int Read( byte[] buffer, int offset, int count )
        {
            CheckClosed();
            if (!m_CanRead)
                NativeMethods.CheckError( SolFSErrorCode.errFileAccessDenied );
            StorageOpenFile file = OpenFile;
            int read = file.Storage.ReadFile( file.Entry, m_Position, buffer, offset, count );
            m_Position += read;
            return read;
        }

        public override void Write( byte[] buffer, int offset, int count )
        {
            CheckClosed();
            if (!m_CanWrite)
                NativeMethods.CheckError( SolFSErrorCode.errFileAccessDenied );
            StorageOpenFile file = OpenFile;
            file.Storage.WriteFile( file.Entry, m_Position, buffer, offset, count );
            m_Position += count;
        }

        public override long Seek( long offset, SeekOrigin origin )
        {
            CheckClosed();
            long position = origin == SeekOrigin.Begin ? offset : origin == SeekOrigin.Current ? m_Position + offset : Length + offset;
            if (position < 0 || position > Length)
                NativeMethods.CheckError( SolFSErrorCode.errSeekBeyondEOF );
            m_Position = position;
            return m_Position;
        }

        public override void SetLength( long value )
        {
            CheckClosed();
            if (!m_CanWrite)
                NativeMethods.CheckError( SolFSErrorCode.errFileAccessDenied );
            StorageOpenFile file = OpenFile;
            file.Storage.SetFileLength( file.Entry, value );
            m_Position = Math.Min( m_Position, value );
        }
    } //SolFSStream

} //SolFS
