using System;
using System.Globalization;

namespace GUI.Utilities;

public static class DisplayedDecimalPlaces
{
    private static readonly int _mostDecimalPlaces = 7;

    public static string Format(double value, IFormatProvider? culture)
    {
        // For example, 2.5 gives "2.5", while 1e-9 is capped at F7.
        return value.ToString($"F{Of(value)}", culture);
    }

    /// <summary>
    /// Accepts only text that the user actively changed after its field was last rendered, returning its parsed value.
    /// </summary>
    /// <param name="text">Current value of a textbox.</param>
    /// <param name="renderedText">The value of <paramref name="text"/> the last time that it was rendered (and therefore not edited).</param>
    /// <param name="culture">Culture rendered strings were formatted with.</param>
    public static bool TryParseEdit(string text, string renderedText, IFormatProvider? culture, out double editedValue)
    {
        editedValue = 0d;
        // Unchanged text yields false, so a rounded rendering never overwrites the stored value.
        return text != renderedText
               && double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, culture, out editedValue);
    }

    /// <param name="value">Value rendered without rounding.</param>
    public static int Of(double value)
    {
        if (!double.IsFinite(value) || value == 0d || Math.Abs(value) > 1e15)
        {
            return 0;
        }

        // Dividing by this decimal strips trailing zeros, so the scale holds only the digits
        // actually needed, e.g. 0.250 gives scale 2.
        decimal significant = (decimal) value / 1.0000000000000000000000000000m;
        // The scale is stored in bits 16 to 23 of the flags word.
        int scale = (decimal.GetBits(significant)[3] >> 16) & 0xFF;
        return Math.Min(scale, _mostDecimalPlaces);
    }
}
