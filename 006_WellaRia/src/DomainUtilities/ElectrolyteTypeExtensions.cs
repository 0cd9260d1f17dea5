/*
 * Gives an electrolyte type's display text: the Description attribute on its enum member if
 * present, otherwise the member name, or the number for values that match no member.
 */
using System.ComponentModel;
using System.Reflection;

public static class ElectrolyteTypeExtensions
{
    public static string GetDescription(this ElectrolyteType type)
    {
        FieldInfo field = type.GetType().GetField(type.ToString());
        if (field != null)
        {
            DescriptionAttribute attribute = field.GetCustomAttribute<DescriptionAttribute>();
            return attribute?.Description ?? type.ToString();
        }
        return type.ToString();
    }
}
