/*
 * Converts between enum values and display text. A member's text comes from a ResourceManager
 * entry keyed by its name, then from its DescriptionAttribute, then from the name itself. Parse
 * reverses this by scanning every member for matching text and falls back to System.Enum.Parse.
 * GetValues lists members through reflection and feeds Parse, GetNames and GetFlagsNames.
 */
using System;
using System.Linq;

namespace SmartDeviceCommunicator.Pages.Functions.Variables
{
	using System.ComponentModel;
	using System.Reflection;
	using System.Resources;
	using System.Text;

	/// <summary>
	/// Because this class is named Enum, code in this namespace must write System.Enum for the
	/// framework type.
	/// </summary>
	public sealed class Enum
	{
		public static string GetDescription(System.Enum value)
		{
			// A combined flags value stringifies as "A, B", which matches no field, so its plain
			// ToString text is returned.
			var field = value.GetType()
							 .GetRuntimeField(value.ToString());
			if (field != null)
			{
				var attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
				if (attributes.Length > 0)
				{
					return attributes[0].Description;
				}

				return value.ToString();
			}

			return value.ToString();
		}

		public static string GetDescription(System.Enum value, ResourceManager resource)
		{
			string desc = resource.GetString(value.ToString());
			// A null or empty resource string falls back to the attribute or the name.
			if (!string.IsNullOrEmpty(desc)) return desc;

			return GetDescription(value);
		}

		public static object Parse(Type enumType, string value)
		{
			return Parse(enumType, value, false);
		}

		public static object Parse(Type enumType, string value, ResourceManager resource)
		{
			return Parse(enumType, value, false, resource);
		}

		public static object Parse(Type enumType, string value, bool ignoreCase)
		{
			// With ignoreCase, both sides are lowercased. The first member in field order whose
			// text matches wins, so duplicate descriptions resolve to the earlier member.
			if (ignoreCase)
				value = value.ToLower();

			foreach (System.Enum enumValue in GetValues(enumType))
			{
				var description = GetDescription(enumValue);
				if (ignoreCase)
					description = description.ToLower();

				if (description == value)
				{
					return enumValue;
				}
			}

			// When no description matches, the framework parser is used, and it throws if the text
			// is not a member name either.
			return System.Enum.Parse(enumType, value, ignoreCase);
		}

		public static object Parse(Type enumType, string value, bool ignoreCase, ResourceManager resource)
		{
			if (ignoreCase)
				value = value.ToLower();

			foreach (System.Enum enumValue in GetValues(enumType))
			{
				var description = GetDescription(enumValue, resource);
				if (ignoreCase)
					description = description.ToLower();

				if (description == value)
				{
					return enumValue;
				}
			}

			return System.Enum.Parse(enumType, value, ignoreCase);
		}

		public static string[] GetNames(Type type, ResourceManager resources)
		{
			var values = GetValues(type);
			var res = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
                res[i] = GetDescription((System.Enum)values.GetValue(i), resources);
			}
			return res;
		}

		public static string GetFlagsNames(Type type, System.Enum value, ResourceManager resources)
		{
			var sb = new StringBuilder();

			foreach (System.Enum flag in GetValues(type))
			{
				if (IsFlagSet(value, flag))
				{
					sb.AppendLine("- " + GetDescription(flag, resources));
				}
			}
			return sb.ToString();
		}

		public static Array GetValues(Type enumType)
		{
			// The IsLiteral filter keeps the enum's constants and drops its instance value field.
			return enumType
                .GetRuntimeFields()
                .Where(field => field.IsLiteral && !string.IsNullOrEmpty(field.Name))
                .Select(field => field.GetValue(null))
			    .ToArray();
		}

		public static bool IsFlagSet(System.Enum value, System.Enum mask)
		{
			int intValue = Convert.ToInt32(value);
			int intMask = Convert.ToInt32(mask);

			// Any shared bit counts as set; for example, value 5 with mask 4 gives 4, so the
			// result is true. A zero mask is never set, so GetFlagsNames never lists zero-valued
			// members.
			return (intValue & intMask) != 0;
		}
	}
}
