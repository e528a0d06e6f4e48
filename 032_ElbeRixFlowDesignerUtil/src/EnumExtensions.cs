/*
 * Reads the DescriptionAttribute text from an enum value's field. It returns null when the value
 * matches no named member, such as a number cast to the enum, or when the member lacks the
 * attribute.
 */
using System;
using System.ComponentModel;

namespace ElbeRix.Flow.Designer.Util
{
	public static class EnumExtensions
	{
		public static string GetEnumValueDescription(this Enum value)
		{
			var type = value.GetType();
			var name = Enum.GetName(type, value);

			if (name == null)
			{
				return null;
			}

			var field = type.GetField(name);
			if (field != null)
			{
				if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attr)
				{
					return attr.Description;
				}
			}

			return null;
		}
	}
}
