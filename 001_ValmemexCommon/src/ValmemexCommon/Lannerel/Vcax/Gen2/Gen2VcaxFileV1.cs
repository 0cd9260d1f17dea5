using ValmemexCommon.Files;
using ValmemexCommon.Lannerel.FSManagement;
using ValmemexCommon.Lannerel.Vcax.Exoid;
using ValmemexCommon.Lannerel.Vcax.Gen2VcaxHeaderFormat;
using System;
using System.IO.Abstractions;

namespace ValmemexCommon.Lannerel.Vcax.Gen2
{
    public class Gen2VcaxFileV1 : ExoidVcaxFile, IGen2VcaxV1File
    {
        public Gen2VcaxFileV1(
            IValmemexFileHandleService fileHandleService,
            FileSystemStream file,
            Gen2VcaxV1Header header,
            IntPtr inheritableFileHandle
        ) : base(fileHandleService, file, header, inheritableFileHandle)
        {
            // Keeps the Gen2-typed header that GetGen2V1Header casts back.
            _header = header;
        }

        /// Meant to be called by Gen2 analysis and export processes using a specifically Gen2 file for ease of use
        public Gen2VcaxV1Header GetGen2V1Header()
        {
            // Throws once the file has been disposed.
            _assertNotDisposed();
            // The constructor accepts only a Gen2VcaxV1Header, so this cast holds as long as
            // _header is not replaced elsewhere.
            return (Gen2VcaxV1Header)_header;
        }
    }
}
