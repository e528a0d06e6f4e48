/*
 * Enumerations that classify grammar rule atoms and tell substitution rules from swallowing rules.
 */
namespace ElbeRix.Framework.Parsing
{
    public enum GrammarRuleAtomKind
    {
        Node,
        Token,
        End,
        Start,
    }

    public enum GrammarRuleType
    {
        Substitution,
        Swallowing,
    }
}
