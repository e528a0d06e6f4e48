using System;

namespace ElbeRix.Coding
{
	/// <summary>
	/// Marks a class as being mutable. This attribute can be used
	/// as a clarification of mutability for automated tools or static analysis.
	/// It is not autonomous by itself. Types should still be documented as to
	/// whether they are mutable or immutable, even if they have this attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class MutableAttribute : Attribute
	{
	}
}
