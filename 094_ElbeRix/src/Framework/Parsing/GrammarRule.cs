/*
 * Lists the two types of grammar rule and the kinds of atom a rule is built from.
 */
namespace ElbeRix.Framework.Parsing
{
	public enum GrammarRuleType
	{
		Substitution,
		Swallowing
	}
	public enum GrammarRuleAtomKind
	{
		Node,
		Token,
		End,
		Start
	}
}
