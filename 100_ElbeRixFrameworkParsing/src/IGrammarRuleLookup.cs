/*
 * Lookup contract that returns one substitution rule, or a sequence of swallowing rules, for a
 * given node type.
 */
using System.Collections.Generic;

namespace ElbeRix.Framework.Parsing
{
    internal interface IGrammarRuleLookup
    {
        GrammarRule GetSubstitutionRule(string nodeType);
        IEnumerable<GrammarRule> GetSwallowingRules(string nodeType);
    }
}
