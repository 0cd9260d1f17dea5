/*
 * Opens any supported VCAX file by reading its format version string and dispatching to the Exoid
 * or Gen2 factory, and creates new files of either format. The version strings matched here must
 * equal the ones the two factories write on creation.
 */
using ValmemexCommon.Lannerel.FSManagement;
using ValmemexCommon.Lannerel.Vcax.Exoid;
using ValmemexCommon.Lannerel.Vcax.Gen2;
using ValmemexCommon.Lannerel.Vcax.VcaxHeaderFormat;
using System;
using System.IO.Abstractions;

namespace ValmemexCommon.Lannerel.Vcax
{
    public class VcaxFileFactory : IVcaxFileFactory
    {
        private IFileSystem _fileSystem;
        private IExoidVcaxCreatorFactory _exoidVcaxFactory;
        private IGen2VcaxCreatorFactory _gen2VcaxFactory;
        private IVcaxFileHeaderService<ExoidSettings> _vcaxHeaderService;

        public VcaxFileFactory(IFileSystem fs, IExoidVcaxCreatorFactory exoidVcaxFactory, IGen2VcaxCreatorFactory gen2VcaxFactory, IVcaxFileHeaderService<ExoidSettings> vcaxHeaderService)
        {
            _exoidVcaxFactory = exoidVcaxFactory;
            _gen2VcaxFactory = gen2VcaxFactory;
            _vcaxHeaderService = vcaxHeaderService;
            _fileSystem = fs;
        }

        public IVcaxFile OpenVcax(String vcaxPath)
        {
            String fileFormatVersion;
            // The version is read on a separate read-only stream, which the using block closes
            // before the chosen factory reopens the file for reading and writing.
            using (var file = _fileSystem.File.OpenRead(vcaxPath))
            {
                fileFormatVersion = _vcaxHeaderService.GetVcaxFileFormatVersion(file);
            }
            switch (fileFormatVersion)
            {
                case "Belvonia_RawDataFileVer_000620190612":
                    return _exoidVcaxFactory.Open(vcaxPath);

                case "OriginalNPSVcaxFile_v1.0.0-alpha.02":
                    return _gen2VcaxFactory.Open(vcaxPath);

                default:
                    // Any other version string ends up here, quoted in the message.
                    throw new NotSupportedException($"VCAX format version {fileFormatVersion} is not supported.");
            }
        }

        /// <summary>
        /// The overload is chosen by the header's static type, so a Gen2VcaxV1Header passed as
        /// ExoidSettings goes to the Exoid factory and gets the Exoid version string.
        /// </summary>
        public IGen2VcaxV1File CreateAndOpenVcax(String vcaxPath, Gen2VcaxHeaderFormat.Gen2VcaxV1Header header) => _gen2VcaxFactory.CreateAndOpen(header, vcaxPath);

        public IExoidVcaxFile CreateAndOpenVcax(string vcaxPath, ExoidSettings header) => _exoidVcaxFactory.CreateAndOpen(header, vcaxPath);
    }

}
