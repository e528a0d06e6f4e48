/*
 * Small helpers that tell the kinds of complex contents apart, cast between them, and wrap
 * contents into variables or type substitutions.
 */
using ElbeRix.Flow.Engine.Scripting;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public static class ComplexContentsExtensions
    {
        public static bool IsDirect(this IComplexContents cont) => cont is DirectComplexContents;
        /// <summary>
        /// A plain cast, so it throws InvalidCastException unless IsDirect is true; AsDerived
        /// behaves the same with IsDerived.
        /// </summary>
        public static DirectComplexContents AsDirect(this IComplexContents cont) => (DirectComplexContents)cont;

        public static bool IsDerived(this IComplexContents cont) => cont is DerivedComplexContents;
        public static DerivedComplexContents AsDerived(this IComplexContents cont) => (DerivedComplexContents)cont;
        /// <summary>
        /// The table flag picks the variable kind: true gives a TableVariable and false a
        /// RecordVariable, both built over the same contents.
        /// </summary>
        public static ComplexVariable ToVariable(this IComplexContents cont, string name, bool table)
        {
            if (table)
                return new TableVariable(name, cont);
            return new RecordVariable(name, cont);
        }

        public static IComplexContents Specialize(this IComplexContents cont, IReadOnlyDictionary<string, TypeValue> substitutions)
        {
            return new SubstitutedComplexContents(cont, substitutions);
        }
    }
}
