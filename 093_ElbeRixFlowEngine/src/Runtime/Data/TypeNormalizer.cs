/*
 * Fills in record fields that a type declares but the input dictionary lacks, using the type's
 * default values. Each missing key that has a default is evaluated in a field scope built over one
 * shared empty scope and then stored as a trinket. Keys without a default stay absent, and keys
 * already present are never overwritten.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Runtime;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	internal static class TypeNormalizer
	{
		/// <summary>
		/// Normalization primarily functions to inject values based on types when the input variable is missing.
		/// </summary>
		public static async ValueTask Normalize(IDictionary<string, Trinket> dictionary, IComplexContents typeContents)
		{
			var missingKeys = typeContents.Members.Keys.Where(k => !dictionary.ContainsKey(k));
			var emptyScope = new EmptyScope(true);
			foreach (var key in missingKeys)
			{
				if (typeContents.HasDefaultValue(key))
				{
					var scope = RecordLiteralNode.CreateFieldScope(key, typeContents, emptyScope, TrinketLiteralAdapter.Instance);
					var result = await typeContents.GetDefaultValue(key, scope, TrinketLiteralAdapter.Instance);
					dictionary[key] = result.AsTrinket().Trinket;
				}
			}
		}
	}
}
