// Stand-in for the commercial SolFS library (SolFS 5 .NET, not served): the NativeMethods and
// StorageFileHandlerStruct that SolFSStream (003) calls, written from that caller. The native calls of the
// library become managed code over the stand-in's SolFSStorage; memory comes from Marshal.AllocHGlobal.
namespace SolFS
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;

    internal struct StorageFileHandlerStruct
    {
        public IntPtr FileHandle;
    }

    internal static unsafe class NativeMethods
    {
        public static void * malloc( uint size )
        {
            return Marshal.AllocHGlobal( (IntPtr)size ).ToPointer();
        }

        public static void free( void * memory )
        {
            Marshal.FreeHGlobal( (IntPtr)memory );
        }

        // Negative results are SolFSErrorCode values.
        public static void CheckError( int result )
        {
            if (result >= 0)
                return;
            string name = typeof(SolFSErrorCode).GetFields()
                .Where( f => f.Name != "errLastSolFSError" && (int)f.GetValue( null ) == result )
                .Select( f => f.Name ).FirstOrDefault() ?? "error";
            throw new IOException( $"SolFS {name} ({result})", result );
        }

        public static int StorageCloseFile( void * stream )
        {
            StorageOpenFile file = StorageOpenFile.FromHandle( stream );
            file.Storage.ReleaseHandle( (IntPtr)stream );
            return 0;
        }

        public static int TStorageFileHandlerFlush( StorageFileHandlerStruct * handle, int reserved )
        {
            StorageOpenFile.FromHandle( handle ).Storage.Flush();
            return 0;
        }
    }
} //SolFS
