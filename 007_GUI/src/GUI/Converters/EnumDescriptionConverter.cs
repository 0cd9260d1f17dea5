/*
 * Turns enum values into display text for bindings. The text comes from a Description attribute
 * when one exists, and from the value's name otherwise. Nothing converts back.
 */
using Avalonia.Data;
using Avalonia.Data.Converters;
using WellaRia.Helpers;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace GUI;

public class EnumDescriptionConverter : IValueConverter
{
    public static readonly EnumDescriptionConverter Instance = new EnumDescriptionConverter();

    /// <summary>
    /// Reflection finds the field named by ToString(). A combined flags value or an undefined
    /// number has no field of that name, so the result is its plain ToString() text.
    /// </summary>
    public string Convert(Enum e)
    {
        FieldInfo? fi = e.GetType().GetField(e.ToString());
        DescriptionAttribute? attribute = fi?.GetCustomAttribute<DescriptionAttribute>();
        return attribute?.Description ?? e.ToString();
    }

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is Enum enumValue)
        {
            return enumValue.GetDescription();
        }

        // Anything that isn't an enum, including null, converts to null.
        return null;
    }

    /// <summary>
    /// DoNothing tells the binding to leave the source value unchanged.
    /// </summary>
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => BindingOperations.DoNothing;
}
