/*
 * Type tests and casts for direct and derived complex contents, plus helpers that wrap contents in
 * a named table or record variable or in substituted contents.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Model.Variables
{
	public static class ComplexContentsExtentions
	{
		public static bool IsDirect(this IComplexContents cont)
		{
			return cont is DirectComplexContents;
		}

		public static DirectComplexContents AsDirect(this IComplexContents cont)
		{
			// A plain cast that throws InvalidCastException for any other contents kind, so
			// callers test with IsDirect first.
			return (DirectComplexContents) cont;
		}

		public static bool IsDerived(this IComplexContents cont)
		{
			return cont is DerivedComplexContents;
		}

		public static DerivedComplexContents AsDerived(this IComplexContents cont)
		{
			return (DerivedComplexContents) cont;
		}

		public static ComplexVariable ToVariable(this IComplexContents cont, string name, bool table)
		{
			// The table flag alone picks the variable kind; both kinds share the same contents
			// object.
			if (table) return new TableVariable(name, cont);
			else return new RecordVariable(name, cont);
		}

        public static IComplexContents Specialize(this IComplexContents cont, IDictionary<string, TypeValue> substitutions)
        {
            // Wraps rather than changes the original contents.
            return new SubstitutedComplexContents(cont, substitutions);
        }
	}
}
