/*
 * Abstracts creating a BlockadeDetection from the states of one blockade.
 */
using System.Collections.Generic;
using WelraVel.TraceAnalysis.DataStructures;

namespace WelraVel.Blockade
{
    public interface IBlockadeDetectionFactory
    {
        BlockadeDetection CreateBlockadeDetection(IEnumerable<TraceState> statesInBlockade);
    }
}
