/*
 * Attribute that can name a value property; the parameterless constructor leaves ValuePropertyName
 * null.
 */
using System;

namespace ElbeRix.Flow.Designer.Util
{
	public class FilterWhenNoValueAttribute : Attribute
	{
		public string ValuePropertyName { get; private set; }

		public FilterWhenNoValueAttribute()
		{

		}

		public FilterWhenNoValueAttribute(string valuePropertyName)
		{
			ValuePropertyName = valuePropertyName;
		}
	}
}
