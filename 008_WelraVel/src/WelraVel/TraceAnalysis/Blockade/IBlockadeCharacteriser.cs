/*
 * Declares the steps applied to a built blockade: characterising it from an initial width and a
 * sample shift with a success flag, exporting CSV, plotting, and recalculating.
 */
using WelraVel.TraceAnalysis.DataStructures;

namespace WelraVel.Blockade
{
    public interface IBlockadeCharacteriser
    {
        bool Characterise(BlockadeCommon blockade, double initialFwhm_s, uint sampleShift);
        void ExportCsv(BlockadeCommon blockade, string filePath, int blockadeId);
        void Plot(BlockadeCommon blockade, string plotFolderPath, int blockadeId, double timeShift, uint sampleShift);
        void Recalculate(BlockadeCommon blockade, uint sampleShift);
    }
}
