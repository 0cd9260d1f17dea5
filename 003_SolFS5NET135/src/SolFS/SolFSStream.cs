/*
 * Wraps a native file handle from a SolFSStorage as a seekable System.IO.Stream. The named-file
 * constructors pass their options to InternalCreate, while the pointer constructor adopts an
 * existing handle and allocates a 64 KiB unmanaged buffer. Flush and Close send native result
 * codes to NativeMethods.CheckError. Close releases the handle and buffer once and marks the
 * stream closed, and the members that call CheckClosed check that state first.
 */
namespace SolFS
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;

    public partial class SolFSStream : System.IO.Stream
    {
            /// <summary>
            /// Close only closes the native file while this storage is still open and active, then
            /// clears this reference.
            /// </summary>
            private SolFSStorage m_Storage;
            private bool m_CanRead, m_CanWrite, m_Closed;
            private long m_Position;
            /// <summary>
            /// Native file handle used by Flush and Close; it is null after Close.
            /// </summary>
            private unsafe void* m_Stream;
            private int m_BufferSize;
            /// <summary>
            /// Unmanaged buffer from NativeMethods.malloc. Close frees it and sets it to null, so a
            /// second Close cannot free it again.
            /// </summary>
            private unsafe byte* m_Buffer;
            private System.Threading.Mutex m_Lock;



        public SolFSStream( SolFSStorage storage, string fileName, [MarshalAs(UnmanagedType.U1)] bool createNew, [MarshalAs(UnmanagedType.U1)] bool readEnabled, [MarshalAs(UnmanagedType.U1)] bool writeEnabled, [MarshalAs(UnmanagedType.U1)] bool shareDenyRead, [MarshalAs(UnmanagedType.U1)] bool shareDenyWrite, string password, SolFSEncryption encryption, int reseved )
        {
            // temp holds the negation of createNew, so the fourth argument is !createNew while the
            // third and fifth are createNew. Compression comes from the storage, and 16 fills the
            // slot where the fuller overload passes pagesPerCluster.
            byte temp = (byte)(!createNew ? 1 : 0);

            InternalCreate( storage, fileName, createNew, temp != 0, createNew, readEnabled, writeEnabled, shareDenyRead, shareDenyWrite, password, (uint)encryption, reseved, storage.Compression, (uint)(storage.CompressionLevel), 16 );
        }

        public SolFSStream( SolFSStorage storage, string fileName, [MarshalAs(UnmanagedType.U1)] bool createNew, [MarshalAs(UnmanagedType.U1)] bool readEnabled, [MarshalAs(UnmanagedType.U1)] bool writeEnabled, [MarshalAs(UnmanagedType.U1)] bool shareDenyRead, [MarshalAs(UnmanagedType.U1)] bool shareDenyWrite, string password, SolFSEncryption encryption, int reseved, SolFSCompression compression, int compressionLevel, short pagesPerCluster )
        {
            byte temp = (byte)(!createNew ? 1 : 0);

            InternalCreate( storage, fileName, createNew, temp != 0, createNew, readEnabled, writeEnabled, shareDenyRead, shareDenyWrite, password, (uint)encryption, reseved, compression, (uint)compressionLevel, (ushort)pagesPerCluster );
        }

        public SolFSStream( SolFSStorage storage, string fileName )
        {
            // Every access and sharing flag is true, and password, encryption and compression all
            // come from the storage defaults.
            InternalCreate( storage, fileName, true, true, true, true, true, true, true, storage.FilesPassword, (uint)(storage.FilesEncryption), 0, storage.Compression, (uint)(storage.CompressionLevel), 16 );
        }

        /// <summary>
        /// Adopts an already opened native handle instead of calling InternalCreate, so the stream
        /// starts at position 0 with reading and writing enabled.
        /// </summary>
        public unsafe SolFSStream( SolFSStorage storage, void * stream )
        {
            m_Storage = storage;
            m_Closed = false;
            m_Position = 0;
            m_CanRead = true;
            m_CanWrite = true;

            m_Stream = stream;

            m_BufferSize = 65536;

            void * buffer; buffer = NativeMethods.malloc( 65536u ); byte * b = ((byte *)(buffer));

            m_Buffer = b;
            // On failure the exception leaves m_Buffer null.
            if (b == null)
                throw new OutOfMemoryException();
        }

        // operations

        public override unsafe void Flush()
        {
            CheckClosed();

            int result;
            void * handle; handle = m_Stream;
            // -24 is errInvalidParameter in SolFSErrorCode, reported when there is no handle.
            if (handle == null)
                result = -24;
            else 
                result = NativeMethods.TStorageFileHandlerFlush( ((StorageFileHandlerStruct *)(handle)), 0 );

            NativeMethods.CheckError( result );
        }

        public override unsafe void Close()
        {
            if (m_Closed == false) {
                SolFSStorage storage = m_Storage;
                // If the storage is closed or inactive, the native close is skipped and only the
                // managed references are cleared.
                if (storage != null && storage.Closed == false && storage.Active != false)
                    NativeMethods.CheckError( NativeMethods.StorageCloseFile( m_Stream ) );

                m_Storage = null;
                m_Stream = null;
                byte * t; t = m_Buffer;
                if (t != null) {
                    NativeMethods.free( ((void *)(t)) );
                    m_Buffer = null;
                }

                m_Closed = true;
            }
        }

        // properties

        public override bool CanRead {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                CheckClosed();
                return m_CanRead;
            }
        }

        public override bool CanSeek {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                CheckClosed();
                return true;
            }
        }

        public override bool CanWrite {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                CheckClosed();
                return m_CanWrite;
            }
        }

        public override long Position {
            get {
                CheckClosed();
                return m_Position;
            }
            // Setting the position goes through Seek from the start rather than writing m_Position
            // directly.
            set { Seek( value, System.IO.SeekOrigin.Begin ); }
        }

        public void qe()
        {
            // Finalize is protected on Object, so it is reached through reflection with NonPublic
            // binding. Suppressing finalization first keeps the garbage collector from running it
            // again later.
            GC.SuppressFinalize( this );
            typeof(object).GetMethod( "Finalize", BindingFlags.Instance | BindingFlags.NonPublic ).Invoke( this, null );
        }
    } //SolFSStream

} //SolFS
