/*
 * Marker attribute for classes, methods and properties; it declares no members.
 */
using System;

namespace ElbeRix.Coding
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method  | AttributeTargets.Property)]
	public class IgnoreCodeCoverageAttribute : Attribute
	{
	}
}
