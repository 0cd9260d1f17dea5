namespace WellaRia.Other.Widgets;

/// <summary>
/// Describes automatically derived bin size range that
/// can also be manually selected by the user. 
/// </summary>
public readonly record struct BinSizeRange(double Increment, double Minimum, double Maximum);
