namespace WellaRia.Entities.Recordings;

public class FullWidthNthMaximumItem
{
    public ulong Id { get; private set; }
    public ulong BlockadeId { get; set; }

    /// <summary>
    /// This value is a proportion of the Blockade Magnitude (noise_Signal - baseline_Signal)
    /// </summary>
    public double BlockadeMagnitudeProportion { get; set; }
    /// <summary>
    /// Each of the three timings may be null independently of the others.
    /// </summary>
    public double? StartTime_Seconds { get; set; }
    public double? Duration_Seconds { get; set; }
    public double? TrailingDuration_Seconds { get; set; }
}
