using System;

namespace GUI.Utilities;

public static class NumericSpinnerValue
{
    public static double Increased(double value, double increment, double maximum)
    {
        // At or above maximum the value stays as it is. For example, 9 plus 2 with maximum 10
        // gives 10.
        return value < maximum ? Math.Min(maximum, value + increment) : value;
    }

    public static double Decreased(double value, double increment, double minimum)
    {
        return value > minimum ? Math.Max(minimum, value - increment) : value;
    }

    /// <summary>
    /// Incorporates a directly typed entry, or leaves the value untouched when the text is unchanged or not a number.
    /// </summary>
    public static double Edited(string text, string renderedText, double value, double minimum, double maximum, IFormatProvider? culture)
    {
        // Typed values are clamped, unlike a value that is already out of range.
        return DisplayedDecimalPlaces.TryParseEdit(text, renderedText, culture, out double edited)
            ? Math.Clamp(edited, minimum, maximum)
            : value;
    }
}
