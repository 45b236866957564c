/*
 * Turns enum members into display text and back by reflection over the enum's fields. The overload
 * taking a ResourceManager produces the same text that Parse compares against, so a text built
 * with a given manager parses back with that same manager; with a null manager only the
 * [Description] or the member name is used.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace Hart.Universal.Extensions
{
    /// <summary>
    /// Enum texts: a resource entry keyed by the member name, then the [Description], then the name.
    /// Parse matches those texts first and falls back to the member names.
    /// </summary>
    public static class EnumExtensions
    {
        public static string GetDescription(this System.Enum value)
        {
            // ToString gives a member name only for a defined value; an undefined number or a
            // combination of flags finds no field, so field is null and the text falls back to
            // ToString.
            var field = value.GetType().GetRuntimeField(value.ToString());
            var attribute = field?.GetCustomAttribute<DescriptionAttribute>(false);
            return attribute != null ? attribute.Description : value.ToString();
        }

        public static string GetDescription(this System.Enum value, ResourceManager resource)
        {
            var desc = resource?.GetString(value.ToString());
            return string.IsNullOrEmpty(desc) ? value.GetDescription() : desc;
        }

        public static T Parse<T>(this string value) where T : struct
        {
            return value.Parse<T>(false, null);
        }

        public static T Parse<T>(this string value, bool ignoreCase, ResourceManager resource) where T : struct
        {
            return (T)Parse(typeof(T), value, ignoreCase, resource);
        }

        public static object Parse(Type enumType, string value, bool ignoreCase, ResourceManager resource)
        {
            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            // Literal fields are the enum's members, tested in declaration order, so when two
            // members share a text the first declared one wins.
            var match = enumType.GetRuntimeFields()
                .Where(field => field.IsLiteral)
                .Select(field => (System.Enum)field.GetValue(null))
                .FirstOrDefault(e => string.Equals(e.GetDescription(resource), value, comparison));
            // With no text match, Enum.Parse still accepts a member name or a number and throws on
            // anything else.
            return match ?? System.Enum.Parse(enumType, value, ignoreCase);
        }
    }
}
