/*
 * Factory contracts for creating and opening Exoid VCAX files; the creator extends the opener, so
 * VcaxFileFactory uses one creator reference for both.
 */
using ValmemexCommon.Lannerel.Vcax.VcaxHeaderFormat;

namespace ValmemexCommon.Lannerel.Vcax.Exoid
{
    public interface IExoidVcaxCreatorFactory : IExoidVcaxOpenerFactory
    {
        IExoidVcaxFile CreateAndOpen(ExoidSettings exoidHeader, string targetPath);
    }

    public interface IExoidVcaxFile : IVcaxFile
    {
        ExoidSettings GetOriginalExoidHeader();
    }

    public interface IExoidVcaxOpenerFactory
    {
        IExoidVcaxFile Open(string targetPath);
    }
}
