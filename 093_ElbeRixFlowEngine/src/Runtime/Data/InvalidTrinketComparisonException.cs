/*
 * Exception for two values that cannot be ordered against each other; its message names both
 * types, with "null" for a missing one.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public class InvalidTrinketComparisonException : Exception
	{
		public InvalidTrinketComparisonException(Type type1, Type type2) : base($"Unable to compare the types '{(type1 == null ? "null" : type1.Name)}' and '{(type2 == null ? "null" : type2.Name)}'") { }
	}
}
