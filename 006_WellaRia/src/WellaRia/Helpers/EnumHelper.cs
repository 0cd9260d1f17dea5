/*
 * Returns an enum value's Description attribute text, or its name when there is none.
 */
using System.ComponentModel;
using System.Reflection;

namespace WellaRia.Helpers;

public static class EnumHelper
{
    public static string GetDescription(this Enum e) => e.GetType().GetField(e.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? e.ToString();
}
