using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Entities;

namespace ElbeRix.Flow.Engine.Model.Variables
{
	/// <summary>Extension methods for <see cref="IComplexContents" />.</summary>
	public static class ComplexContentsExtentions
	{
		/// <summary>
		///     Checks whether this instance is a <see cref="DirectComplexContents" /> instance.
		/// </summary>
		public static bool IsDirect(this IComplexContents cont)
		{
			return cont is DirectComplexContents;
		}

		/// <summary>
		///     Converts to a <see cref="DirectComplexContents" /> instance.
		/// </summary>
		public static DirectComplexContents AsDirect(this IComplexContents cont)
		{
			// A direct cast: contents of another kind throw InvalidCastException, so check
			// IsDirect first.
			return (DirectComplexContents) cont;
		}

		/// <summary>
		///     Checks whether this instance is a <see cref="DerivedComplexContents" /> instance.
		/// </summary>
		public static bool IsDerived(this IComplexContents cont)
		{
			return cont is DerivedComplexContents;
		}

		/// <summary>
		///     Converts to a <see cref="DerivedComplexContents" /> instance.
		/// </summary>
		public static DerivedComplexContents AsDerived(this IComplexContents cont)
		{
			// A direct cast: contents of another kind throw InvalidCastException, so check
			// IsDerived first.
			return (DerivedComplexContents) cont;
		}

		/// <summary>Convert to a <see cref="ComplexVariable" />.</summary>
		/// <param name="cont">The complex contents to convert.</param>
		/// <param name="name">The name of the variable.</param>
		/// <param name="table">Whether this is a table variable.</param>
		/// <returns>The constructed complex variable.</returns>
		public static ComplexVariable ToVariable(this IComplexContents cont, string name, bool table)
		{
			// The same contents instance is given to the variable without being copied, so both
			// describe one structure.
			if (table) return new TableVariable(name, cont);
			return new RecordVariable(name, cont);
		}

		/// <summary>Specializes this instance by resolving type variables with their substitutions.</summary>
		/// <param name="cont">The complex contents to specialize.</param>
		/// <param name="substitutions">The substitutions.</param>
		/// <returns>The constructed specialized complex contents.</returns>
		public static IComplexContents Specialize(this IComplexContents cont,
			IReadOnlyDictionary<string, TypeValue> substitutions)
		{
			// Wraps the contents instead of changing them; the substitutions are applied through
			// the wrapper, and the original contents stay generic.
			return new SubstitutedComplexContents(cont, substitutions);
		}
	}
}
