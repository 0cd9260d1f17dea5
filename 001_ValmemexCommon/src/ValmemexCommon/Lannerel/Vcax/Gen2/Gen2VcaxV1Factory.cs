/*
 * Creates or opens Gen2 V1 VCAX files through an injectable IFileSystem, wrapping each ReadWrite
 * stream in a Gen2VcaxFileV1 with its header and raw OS handle. Creating writes the Gen2 format
 * version string that VcaxFileFactory.OpenVcax matches, and opening reads the header back. If any
 * step after the stream is opened throws, the stream is disposed before the exception propagates,
 * so no handle is left open.
 */
using ValmemexCommon.Files;
using ValmemexCommon.Lannerel.FSManagement;
using ValmemexCommon.Lannerel.Vcax.Gen2VcaxHeaderFormat;
using System;
using System.IO;
using System.IO.Abstractions;

namespace ValmemexCommon.Lannerel.Vcax.Gen2
{
    public class Gen2VcaxV1Factory : IGen2VcaxCreatorFactory, IGen2VcaxV1OpenerFactory
    {
        private IVcaxFileHeaderService<Gen2VcaxV1Header> _fileHeaderService;
        private IFileSystem _fs;
        private IValmemexFileHandleService _fileHandleService;

        /// <summary>
        /// The parameter order differs from ExoidVcaxFactory: the header service comes before the
        /// file system.
        /// </summary>
        public Gen2VcaxV1Factory(IValmemexFileHandleService fileHandleService, IVcaxFileHeaderService<Gen2VcaxV1Header> fileHeaderService, IFileSystem fs)
        {
            _fileHandleService = fileHandleService;
            _fileHeaderService = fileHeaderService;
            _fs = fs;
        }

        public IGen2VcaxV1File CreateAndOpen(Gen2VcaxV1Header gen2V1Header, string targetPath)
        {
            // FileMode.Create truncates any existing file at targetPath.
            var file = _fs.File.Open(targetPath, FileMode.Create, FileAccess.ReadWrite);
            try
            {
                IntPtr inheritableFileHandle = ((FileStream)file).SafeFileHandle.DangerousGetHandle();
                _fileHeaderService.WriteHeaderToFile(file, gen2V1Header, "OriginalNPSVcaxFile_v1.0.0-alpha.02");
                return new Gen2VcaxFileV1(_fileHandleService, file, gen2V1Header, inheritableFileHandle);
            }
            catch (Exception)
            {
                file.Dispose();
                // A bare throw rethrows the original exception with its stack trace.
                throw;
            }
        }

        public IGen2VcaxV1File Open(string targetPath)
        {
            var file = _fs.File.Open(targetPath, FileMode.Open, FileAccess.ReadWrite);
            try
            {
                IntPtr inheritableFileHandle = ((FileStream)file).SafeFileHandle.DangerousGetHandle();
                var header = _fileHeaderService.ReadHeaderFromFile(file);
                return new Gen2VcaxFileV1(_fileHandleService, file, header, inheritableFileHandle);
            }
            catch (Exception)
            {
                file.Dispose();
                throw;
            }
        }
    }
}
