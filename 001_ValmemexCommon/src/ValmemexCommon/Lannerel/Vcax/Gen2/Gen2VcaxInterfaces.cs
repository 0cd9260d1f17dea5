/*
 * Factories that open Gen2 V1 VCAX files or create one from a header; the creator also inherits
 * Open, and each file adds its header to IVcaxFile.
 */
using ValmemexCommon.Lannerel.Vcax.Gen2VcaxHeaderFormat;

namespace ValmemexCommon.Lannerel.Vcax.Gen2
{
    public interface IGen2VcaxCreatorFactory : IGen2VcaxV1OpenerFactory
    {
        IGen2VcaxV1File CreateAndOpen(Gen2VcaxV1Header gen2V1Header, string targetPath);
    }

    public interface IGen2VcaxV1File : IVcaxFile
    {
        Gen2VcaxV1Header GetGen2V1Header();
    }

    public interface IGen2VcaxV1OpenerFactory
    {
        IGen2VcaxV1File Open(string targetPath);
    }
}
