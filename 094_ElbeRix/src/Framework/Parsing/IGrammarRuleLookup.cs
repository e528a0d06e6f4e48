/*
 * Looks up grammar rules by node type name: one substitution rule and any number of swallowing
 * rules.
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
