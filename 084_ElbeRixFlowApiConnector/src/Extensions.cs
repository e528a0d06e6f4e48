/*
 * Helpers that find an input parameter description by identifier, and that read a parameter's
 * runtime value without throwing on null.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.ApiConnector
{
	public static class Extensions
	{
		public static InputParameterDescription GetByIdentifierOrNull(
			this IEnumerable<InputParameterDescription> collection, string identifier)
		{
			return collection.FirstOrDefault(c => c.Identifier == identifier);
		}

		public static InputParameterDescription GetByIdentifier(this IEnumerable<InputParameterDescription> collection,
			string identifier)
		{
			// Unlike GetByIdentifierOrNull, First throws InvalidOperationException when no
			// identifier matches.
			return collection.First(c => c.Identifier == identifier);
		}

		public static string GetRuntimeValueOrEmptyString(this InputParameterDescription input,
			ITrinketSpace trinketSpace)
		{
			// The result is an empty string if the input is null, if RuntimeValue is null, or if
			// the runtime value comes back null.
			return input?.RuntimeValue?.GetRuntimeValue(trinketSpace) ?? string.Empty;
		}
	}
}
