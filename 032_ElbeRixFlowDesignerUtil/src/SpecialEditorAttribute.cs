using System;
using System.ComponentModel;

namespace ElbeRix.Flow.Designer.Util
{
	/// <summary>
	/// A property marked with the attribute in class, that is buildable by <see cref="TypeConverter" />,
	/// and that is further visible in properties browser, will have the [...] button enabled.
	/// </summary>
	public class SpecialEditorAttribute : Attribute
	{
		public SpecialEditorAttribute()
		{
		}
	}
}
