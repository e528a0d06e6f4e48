/*
 * Fills in missing fields of a record dictionary from a type's defaults. Each type member the
 * dictionary lacks and that has a default gets that default, evaluated in a field scope built over
 * an empty scope and stored as a trinket.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Runtime;

using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	internal static class TypeNormalizer
	{
		public static void Normalize(IDictionary<string, Trinket> dictionary, IComplexContents typeContents)
		{
			// Members already present keep their values, and members without a default stay
			// absent; the query runs over the type's keys, so writing to the dictionary in the
			// loop is allowed.
			var requiredThatAreNotThere = typeContents.Members.Keys
				.Where(k => !dictionary.ContainsKey(k))
				.Where(k => typeContents.HasDefaultValue(k));

			var emptyScope = new EmptyScope(true);

			foreach (var fieldName in requiredThatAreNotThere)
				dictionary[fieldName] = typeContents.GetDefaultValue(fieldName, RecordLiteralNode.CreateFieldScope(fieldName, typeContents, emptyScope, TrinketLiteralAdapter.Instance), TrinketLiteralAdapter.Instance).AsTrinket().Trinket;
		}
	}
}
