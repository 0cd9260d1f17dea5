/*
 * Immutable estimated bin size with a range; its step defaults to 0.
 */
namespace WellaRia.Other.Widgets;

public readonly record struct AutomaticBinSizeEstimate(double BinSize, double RangeLow, double RangeHigh, double BinSizeStep = 0);
