/*
 * Declares the tests behind blockade tracking: whether the trace is in a blockade, where it began,
 * whether it has ended given the states collected, and whether its state count is too long at a
 * sample frequency.
 */
using WelraVel.TraceAnalysis.DataStructures;
using System.Collections.Generic;

namespace WelraVel.TraceAnalysis
{
    public interface IBlockadeDetectionStrategy
    {
        bool InBlockade(ITrace trace);
        TraceState FindBeginningOfBlockade(ITrace trace);
        bool BlockadeEnded(ITrace trace, List<TraceState> statesInBlockade);
        bool BlockadeTooLong(uint statesInBlockadeCount, float sampleFrequency_Hz);
    }
}
