using System;

namespace ElbeRix.Coding
{
	/// <summary>
	/// Marks a class's constructor as being for use by the deserializer
	/// and not intended for general use. The constructor should still be private
	/// or protected even if it has this attribute, to discourage direct use.
	/// </summary>
	[AttributeUsage(AttributeTargets.Constructor, Inherited = false)]
	public class ForDeserializationOnlyAttribute : Attribute
	{
	}
}
