/*
 * Immutable class pairing a mode interval's centre with its width, both fixed at construction.
 */
namespace WellaRia.Other.Widgets;

public class ContinuousModeInterval(double intervalCentre, double intervalWidth)
{
    public double IntervalCentre { get; } = intervalCentre;
    public double IntervalWidth { get; } = intervalWidth;
}
