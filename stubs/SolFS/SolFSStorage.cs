// Stand-in for the commercial SolFS library (SolFS 5 .NET, not served): SolFSStorage and StorageSearch,
// written from their callers in 002_LannerelArchiveManager and 003_SolFS5NET135, with only the members they use.
// It is a real single-file container, not the SolFS format: page 0 holds a header (marker, page size, page count),
// file data lives in pages of PageSize bytes, and the index (directories, files, their lengths and pages) follows
// the last page and is rewritten on flush and close. No encryption or compression; passwords are ignored.
namespace SolFS
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Enumeration;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;

    public struct StorageSearch
    {
        public string FileName;
        public int Attributes;
        internal List<StorageEntry> m_Found;
        internal int m_Index;
    }

    internal class StorageEntry
    {
        public string Path;
        public bool IsDirectory;
        public long Length;
        public List<long> Pages = new List<long>();
    }

    internal class StorageOpenFile
    {
        public SolFSStorage Storage;
        public StorageEntry Entry;

        internal static unsafe StorageOpenFile FromHandle( void * handle )
        {
            if (handle == null)
                NativeMethods.CheckError( SolFSErrorCode.errInvalidStreamHandle );
            return (StorageOpenFile)GCHandle.FromIntPtr( ((StorageFileHandlerStruct *)handle)->FileHandle ).Target;
        }
    }

    public class SolFSStorage : IDisposable
    {
        private static readonly byte[] Marker = Encoding.ASCII.GetBytes( "SOLFSSB1" );
        private static string m_RegistrationKey;

        private FileStream m_File;
        private readonly Dictionary<string, StorageEntry> m_Entries = new Dictionary<string, StorageEntry>( StringComparer.OrdinalIgnoreCase );
        private readonly List<long> m_FreePages = new List<long>();
        private readonly HashSet<IntPtr> m_OpenFiles = new HashSet<IntPtr>();
        private long m_PageCount;
        private bool m_Dirty;

        // The key is kept as given; this stand-in has no licensing of its own.
        public static void SetRegistrationKey( string key )
        {
            m_RegistrationKey = key;
        }

        public string FileName { get; set; }
        public int PageSize { get; set; } = 4096;
        public bool ReadOnly { get; set; }
        public SolFSCompression Compression { get; set; } = SolFSCompression.None;
        public int CompressionLevel { get; set; }
        public string FilesPassword { get; set; } = "";
        public SolFSEncryption FilesEncryption { get; set; } = SolFSEncryption.None;
        public bool Active => m_File != null;
        public bool Closed { get; private set; }

        public void Open( StorageOpenMode mode )
        {
            if (Active)
                NativeMethods.CheckError( SolFSErrorCode.errStorageActive );
            bool create = mode == StorageOpenMode.CreateNew || mode == StorageOpenMode.somCreateAlways
                          || (mode == StorageOpenMode.somOpenAlways && !File.Exists( FileName ));
            if (create && ReadOnly)
                NativeMethods.CheckError( SolFSErrorCode.errStorageReadOnly );
            if (create && (PageSize < 512 || (PageSize & (PageSize - 1)) != 0))
                NativeMethods.CheckError( SolFSErrorCode.errInvalidPageSize );

            FileMode fileMode = mode == StorageOpenMode.somCreateAlways ? FileMode.Create : create ? FileMode.CreateNew : FileMode.Open;
            m_File = new FileStream( FileName, fileMode, ReadOnly ? FileAccess.Read : FileAccess.ReadWrite, ReadOnly ? FileShare.Read : FileShare.None );
            Closed = false;
            try {
                if (create) {
                    m_PageCount = 1;
                    WriteIndex();
                }
                else
                    ReadIndex();
            }
            catch {
                m_File.Dispose();
                m_File = null;
                throw;
            }
        }

        public bool FindFirst( string mask, int attributes, ref StorageSearch search )
        {
            CheckActive();
            string path = NormalizePath( mask );
            string directory = ParentOf( path );
            string pattern = NameOf( path );
            if (directory.Length > 0 && !(m_Entries.TryGetValue( directory, out StorageEntry parent ) && parent.IsDirectory))
                NativeMethods.CheckError( SolFSErrorCode.errPathNotFound );

            search.m_Found = m_Entries.Values
                .Where( e => string.Equals( ParentOf( e.Path ), directory, StringComparison.OrdinalIgnoreCase )
                             && FileSystemName.MatchesSimpleExpression( pattern, NameOf( e.Path ) )
                             && (AttributesOf( e ) & attributes) != 0 )
                .OrderBy( e => e.Path, StringComparer.OrdinalIgnoreCase )
                .ToList();
            search.m_Index = -1;
            return FindNext( ref search );
        }

        public bool FindNext( ref StorageSearch search )
        {
            if (search.m_Found == null || ++search.m_Index >= search.m_Found.Count)
                return false;
            StorageEntry entry = search.m_Found[search.m_Index];
            search.FileName = NameOf( entry.Path );
            search.Attributes = AttributesOf( entry );
            return true;
        }

        public void CreateDirectory( string directoryPath )
        {
            CheckWritable();
            string path = NormalizePath( directoryPath );
            CheckNewPath( path );
            m_Entries[path] = new StorageEntry { Path = path, IsDirectory = true };
            m_Dirty = true;
        }

        public void Dispose()
        {
            if (m_File == null)
                return;
            foreach (IntPtr handle in m_OpenFiles.ToList())
                ReleaseHandle( handle );
            try {
                if (!ReadOnly && m_Dirty)
                    WriteIndex();
            }
            finally {
                m_File.Dispose();
                m_File = null;
                Closed = true;
            }
        }

        // Called by SolFSStream.InternalCreate: finds or makes the file and returns a handle to it.
        internal unsafe StorageFileHandlerStruct * OpenFile( string fileName, bool createNew, bool openExisting, bool truncate, bool writeEnabled )
        {
            CheckActive();
            if (createNew || truncate || writeEnabled)
                CheckWritable();
            string path = NormalizePath( fileName );
            if (!m_Entries.TryGetValue( path, out StorageEntry entry )) {
                if (!createNew)
                    NativeMethods.CheckError( SolFSErrorCode.errFileNotFound );
                CheckNewPath( path );
                entry = new StorageEntry { Path = path };
                m_Entries[path] = entry;
                m_Dirty = true;
            }
            else if (entry.IsDirectory)
                NativeMethods.CheckError( SolFSErrorCode.errFileAccessDenied );
            else if (truncate)
                SetFileLength( entry, 0 );
            else if (!openExisting)
                NativeMethods.CheckError( SolFSErrorCode.errFileOrDirectoryAlreadyExists );

            StorageFileHandlerStruct * handle = (StorageFileHandlerStruct *)NativeMethods.malloc( (uint)sizeof( StorageFileHandlerStruct ) );
            handle->FileHandle = GCHandle.ToIntPtr( GCHandle.Alloc( new StorageOpenFile { Storage = this, Entry = entry } ) );
            m_OpenFiles.Add( (IntPtr)handle );
            return handle;
        }

        internal unsafe void ReleaseHandle( IntPtr handle )
        {
            if (!m_OpenFiles.Remove( handle ))
                return;
            GCHandle.FromIntPtr( ((StorageFileHandlerStruct *)handle)->FileHandle ).Free();
            NativeMethods.free( (void *)handle );
        }

        internal void Flush()
        {
            CheckActive();
            if (!ReadOnly && m_Dirty)
                WriteIndex();
        }

        internal int ReadFile( StorageEntry entry, long position, byte[] buffer, int offset, int count )
        {
            CheckActive();
            count = (int)Math.Max( 0, Math.Min( count, entry.Length - position ) );
            for (int done = 0, n; done < count; done += n) {
                int pageIndex = (int)((position + done) / PageSize);
                int inPage = (int)((position + done) % PageSize);
                n = Math.Min( count - done, PageSize - inPage );
                if (pageIndex < entry.Pages.Count) {
                    m_File.Position = entry.Pages[pageIndex] * PageSize + inPage;
                    m_File.ReadExactly( buffer, offset + done, n );
                }
                else
                    Array.Clear( buffer, offset + done, n );
            }
            return count;
        }

        internal void WriteFile( StorageEntry entry, long position, byte[] buffer, int offset, int count )
        {
            CheckWritable();
            for (int done = 0, n; done < count; done += n) {
                int pageIndex = (int)((position + done) / PageSize);
                int inPage = (int)((position + done) % PageSize);
                n = Math.Min( count - done, PageSize - inPage );
                while (entry.Pages.Count <= pageIndex)
                    entry.Pages.Add( AllocatePage() );
                m_File.Position = entry.Pages[pageIndex] * PageSize + inPage;
                m_File.Write( buffer, offset + done, n );
            }
            entry.Length = Math.Max( entry.Length, position + count );
            m_Dirty = true;
        }

        internal void SetFileLength( StorageEntry entry, long length )
        {
            CheckWritable();
            int keep = (int)((length + PageSize - 1) / PageSize);
            if (entry.Pages.Count > keep) {
                m_FreePages.AddRange( entry.Pages.Skip( keep ) );
                entry.Pages.RemoveRange( keep, entry.Pages.Count - keep );
            }
            // a later growth must read zeros, not what was cut off
            if (length < entry.Length && length % PageSize != 0 && keep == entry.Pages.Count) {
                m_File.Position = entry.Pages[keep - 1] * PageSize + length % PageSize;
                m_File.Write( new byte[PageSize - length % PageSize] );
            }
            entry.Length = length;
            m_Dirty = true;
        }

        private long AllocatePage()
        {
            long page;
            if (m_FreePages.Count > 0) {
                page = m_FreePages[m_FreePages.Count - 1];
                m_FreePages.RemoveAt( m_FreePages.Count - 1 );
                m_File.Position = page * PageSize;
                m_File.Write( new byte[PageSize] );
            }
            else {
                // the old index after the last page is cut off, and the new page reads as zeros
                page = m_PageCount++;
                m_File.SetLength( page * PageSize );
                m_File.SetLength( (page + 1) * PageSize );
            }
            return page;
        }

        private void ReadIndex()
        {
            using (BinaryReader reader = new BinaryReader( m_File, Encoding.UTF8, true )) {
                // Only containers in this class's own layout open. A file without this marker at
                // offset 0, such as one SolFS itself wrote, fails with an IOException for
                // errInvalidStorageFile.
                if (!reader.ReadBytes( Marker.Length ).SequenceEqual( Marker ))
                    NativeMethods.CheckError( SolFSErrorCode.errInvalidStorageFile );
                PageSize = reader.ReadInt32();
                m_PageCount = reader.ReadInt64();
                m_File.Position = m_PageCount * PageSize;
                for (int count = reader.ReadInt32(); count > 0; count--) {
                    StorageEntry entry = new StorageEntry { Path = reader.ReadString(), IsDirectory = reader.ReadBoolean(), Length = reader.ReadInt64() };
                    for (int pages = reader.ReadInt32(); pages > 0; pages--)
                        entry.Pages.Add( reader.ReadInt64() );
                    m_Entries[entry.Path] = entry;
                }
                for (int free = reader.ReadInt32(); free > 0; free--)
                    m_FreePages.Add( reader.ReadInt64() );
            }
            m_Dirty = false;
        }

        private void WriteIndex()
        {
            m_File.Position = m_PageCount * PageSize;
            using (BinaryWriter writer = new BinaryWriter( m_File, Encoding.UTF8, true )) {
                writer.Write( m_Entries.Count );
                foreach (StorageEntry entry in m_Entries.Values) {
                    writer.Write( entry.Path );
                    writer.Write( entry.IsDirectory );
                    writer.Write( entry.Length );
                    writer.Write( entry.Pages.Count );
                    foreach (long page in entry.Pages)
                        writer.Write( page );
                }
                writer.Write( m_FreePages.Count );
                foreach (long page in m_FreePages)
                    writer.Write( page );
                writer.Flush();
                m_File.SetLength( m_File.Position );

                m_File.Position = 0;
                writer.Write( Marker );
                writer.Write( PageSize );
                writer.Write( m_PageCount );
            }
            m_File.Flush( true );
            m_Dirty = false;
        }

        private void CheckActive()
        {
            if (!Active)
                NativeMethods.CheckError( SolFSErrorCode.errStorageNotActive );
        }

        private void CheckWritable()
        {
            CheckActive();
            if (ReadOnly)
                NativeMethods.CheckError( SolFSErrorCode.errStorageReadOnly );
        }

        // A new file or directory needs a free name and an existing parent directory.
        private void CheckNewPath( string path )
        {
            if (NameOf( path ).Length == 0)
                NativeMethods.CheckError( SolFSErrorCode.errInvalidFileName );
            if (m_Entries.ContainsKey( path ))
                NativeMethods.CheckError( SolFSErrorCode.errFileOrDirectoryAlreadyExists );
            string parent = ParentOf( path );
            if (parent.Length > 0 && !(m_Entries.TryGetValue( parent, out StorageEntry entry ) && entry.IsDirectory))
                NativeMethods.CheckError( SolFSErrorCode.errPathNotFound );
        }

        // Either separator is accepted; paths are kept with '/'.
        private static string NormalizePath( string path ) =>
            string.Join( "/", path.Split( new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries ) );

        private static string ParentOf( string path ) => path.LastIndexOf( '/' ) < 0 ? "" : path.Substring( 0, path.LastIndexOf( '/' ) );

        private static string NameOf( string path ) => path.Substring( path.LastIndexOf( '/' ) + 1 );

        private static int AttributesOf( StorageEntry entry ) =>
            entry.IsDirectory ? SolFSFileAttribute.attrDirectory : SolFSFileAttribute.attrFile;
    }
} //SolFS
