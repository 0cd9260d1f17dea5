using System;
using System.Globalization;
using Avalonia.Data.Converters;

namespace GUI;

/// <summary>
/// Resource "StringToNullableDoubleConverter" that the dialogs' number text boxes name: shows a double? as text and
/// reads the text back as a number, an empty or non-numeric text as null (the view models' validation then refuses it).
/// </summary>
public class StringToNullableDoubleConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is double number ? number.ToString(culture) : string.Empty;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is string text && double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, culture, out double number))
        {
            return number;
        }

        return null;
    }
}
