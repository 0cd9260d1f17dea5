/*
 * Builds a BlockadeDetection from a blockade's states; all measuring runs in that constructor, so
 * bad input throws from this call.
 */
using System.Collections.Generic;
using WelraVel.TraceAnalysis.DataStructures;

namespace WelraVel.Blockade
{
    public class BlockadeDetectionFactory : IBlockadeDetectionFactory
    {
        public BlockadeDetection CreateBlockadeDetection(IEnumerable<TraceState> statesInBlockade)
        {
            return new BlockadeDetection(statesInBlockade);
        }
    }
}
