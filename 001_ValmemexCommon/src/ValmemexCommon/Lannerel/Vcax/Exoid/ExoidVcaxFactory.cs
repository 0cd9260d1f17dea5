/*
 * Creates or opens Exoid-format VCAX files through an injectable IFileSystem and wraps each
 * ReadWrite stream in an ExoidVcaxFile together with its header and raw OS handle. Creating writes
 * the header with the Exoid format version string that VcaxFileFactory.OpenVcax dispatches on.
 * Opening reads the header back from the stream instead.
 */
using ValmemexCommon.Files;
using ValmemexCommon.Lannerel.FSManagement;
using ValmemexCommon.Lannerel.Vcax.VcaxHeaderFormat;
using System;
using System.IO;
using System.IO.Abstractions;

namespace ValmemexCommon.Lannerel.Vcax.Exoid
{
    public class ExoidVcaxFactory : IExoidVcaxCreatorFactory, IExoidVcaxOpenerFactory
    {
        private IVcaxFileHeaderService<ExoidSettings> _fileHeaderService;
        private IFileSystem _fs;
        private IValmemexFileHandleService _fileHandleService;

        public ExoidVcaxFactory(IValmemexFileHandleService fileHandleService, IFileSystem fs, IVcaxFileHeaderService<ExoidSettings> fileHeaderService)
        {
            _fileHandleService = fileHandleService;
            _fileHeaderService = fileHeaderService;
            _fs = fs;
        }

        public IExoidVcaxFile CreateAndOpen(ExoidSettings exoidHeader, string targetPath)
        {
            // FileMode.Create truncates an existing file at targetPath or creates a new one.
            var file = _fs.File.Open(targetPath, FileMode.Create, FileAccess.ReadWrite);
            // The cast requires the stream to convert to a FileStream; DangerousGetHandle returns
            // the raw handle without adding a reference, so the handle is valid only while the
            // stream stays open.
            IntPtr inheritableFileHandle = ((FileStream)file).SafeFileHandle.DangerousGetHandle();
            _fileHeaderService.WriteHeaderToFile(file, exoidHeader, "Belvonia_RawDataFileVer_000620190612");
            return new ExoidVcaxFile(_fileHandleService, file, exoidHeader, inheritableFileHandle);
        }

        public virtual IExoidVcaxFile Open(string targetPath)
        {
            var file = _fs.File.Open(targetPath, FileMode.Open, FileAccess.ReadWrite);
            IntPtr inheritableFileHandle = ((FileStream)file).SafeFileHandle.DangerousGetHandle();
            var header = _fileHeaderService.ReadHeaderFromFile(file);
            return new ExoidVcaxFile(_fileHandleService, file, header, inheritableFileHandle);
        }
    }
}
