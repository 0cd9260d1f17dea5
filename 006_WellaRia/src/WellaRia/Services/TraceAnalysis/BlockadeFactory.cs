/*
 * Converts a BlockadeCommon analysis result into a Blockade entity. It copies the signal values
 * and indices and turns each duration entry into a FullWidthNthMaximumItem. One overload takes a
 * known blockade id and recording id and stamps that id on every duration item. The other takes a
 * Recording object and leaves the item ids at 0.
 */
using WellaRia.Entities.Recordings;
using WelraVel.Blockade;

namespace WellaRia.Services.TraceAnalysis;

public class BlockadeFactory : IBlockadeFactory
{
    public Blockade Create(ulong blockadeId, long recordingId, BlockadeCommon blockade)
    {
        var durations = new List<FullWidthNthMaximumItem>();
        foreach(var duration in blockade.Durations)
        {
            // The two models use different field names: BlockadeMagnitudeFactor becomes
            // BlockadeMagnitudeProportion, and the _s suffixes become _Seconds.
            durations.Add(new FullWidthNthMaximumItem()
            {
                BlockadeId = blockadeId,
                BlockadeMagnitudeProportion = duration.BlockadeMagnitudeFactor,
                StartTime_Seconds = duration.StartTime_s,
                Duration_Seconds = duration.Duration_s,
                TrailingDuration_Seconds = duration.TrailingDuration_s
            });
        }

        return new Blockade(
            blockadeId,
            recordingId,
            blockade.BaselineSignal_nA,
            blockade.AverageNoiseSignal_nA,
            blockade.BlockadeMagnitude_nA,
            blockade.BlockadeStartIndex,
            blockade.BlockadeEndIndex,
            durations
        );
    }

    /// <summary>
    /// Use this one when no blockade id is known yet; the Blockade constructor then gets the
    /// Recording itself rather than numeric ids.
    /// </summary>
    public Blockade Create(Recording recording, BlockadeCommon blockade)
    {
        var durations = new List<FullWidthNthMaximumItem>();
        foreach(var duration in blockade.Durations)
        {
            durations.Add(new FullWidthNthMaximumItem()
            {
                BlockadeId = 0, // will be set when the blockade is created in the repository
                BlockadeMagnitudeProportion = duration.BlockadeMagnitudeFactor,
                StartTime_Seconds = duration.StartTime_s,
                Duration_Seconds = duration.Duration_s,
                TrailingDuration_Seconds = duration.TrailingDuration_s
            });
        }

        return new Blockade(
            recording,
            blockade.BaselineSignal_nA,
            blockade.AverageNoiseSignal_nA,
            blockade.BlockadeMagnitude_nA,
            blockade.BlockadeStartIndex,
            blockade.BlockadeEndIndex,
            durations
        );
    }
}
