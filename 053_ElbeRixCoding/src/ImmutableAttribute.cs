using System;
using ElbeRix.Coding;

namespace ElbeRix.Coding
{
	/// <summary>
	/// Specifies that a particular class is immutable.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class ImmutableAttribute : Attribute
	{
	}
}
