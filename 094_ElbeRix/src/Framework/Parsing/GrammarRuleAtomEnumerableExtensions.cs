/*
 * Connects each atom in a sequence to a set of target atoms or to one target atom, by calling each
 * atom's own Connect with the same argument.
 */
using System.Collections.Generic;

using ElbeRix.Framework.Util;


namespace ElbeRix.Framework.Parsing
{
    internal static class GrammarRuleAtomEnumerableExtensions
    {
        public static void ConnectAll(this IEnumerable<GrammarRuleAtom> atoms, IEnumerable<GrammarRuleAtom> targets)
        {
            atoms.ForEach(a => a.Connect(targets));
        }

        public static void ConnectAll(this IEnumerable<GrammarRuleAtom> atoms, GrammarRuleAtom target)
        {
            atoms.ForEach(a => a.Connect(target));
        }
    }
}
