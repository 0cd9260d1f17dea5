/*
 * Converts RecordingType values to their names for display, and parses edited text back into
 * RecordingType by name. Non-matching inputs yield null.
 */
using Avalonia.Data.Converters;
using WellaRia.DomainEvents.Recordings;
using System;
using System.Globalization;

namespace GUI;

public class StringToRecordingTypeConverter : IValueConverter
{
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is string temp)
        {
            // The parse is case-sensitive. On failure `result` keeps the default RecordingType,
            // and that value is returned.
            Enum.TryParse(temp, out RecordingType result);
            return result;
        }

        return null;
    }

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is RecordingType temp)
        {
            return temp.ToString();
        }

        return null;
    }
}
