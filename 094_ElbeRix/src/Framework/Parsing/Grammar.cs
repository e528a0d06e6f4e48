using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Framework.Parsing
{
    /// <summary>
    /// Holds grammar rules in insertion order and looks them up by node type and rule kind. The
    /// first rule added is the start rule for Derive and for generated parsers.
    /// </summary>
    public class Grammar : IGrammarRuleLookup
    {
        private readonly List<GrammarRule> _rules = new List<GrammarRule>();

        internal Grammar() { }

        internal void AddRule(GrammarRule rule)
        {
            _rules.Add(rule);
        }

        internal AbstractNode Derive(LexicalElementStream stream)
        {
            // With no rules, First throws InvalidOperationException.
            return Rules.First().Derive(stream, this);
        }

        public static Grammar Parse(string source)
        {
            return GrammarParser.Parse(source);
        }

        public GrammarRule GetSubstitutionRule(string nodeType)
        {
            // The first substitution rule for the type is returned, and FirstOrThrow is given a
            // message naming the type when there is none.
            return _rules.FirstOrThrow(r => r.NodeType == nodeType && r.RuleType == GrammarRuleType.Substitution, "There is no rule matching '" + nodeType + "'");
        }

        public IEnumerable<GrammarRule> GetSwallowingRules(string nodeType)
        {
            // Several swallowing rules may share a type. The result is empty when none exists.
            return _rules.Where(r => r.NodeType == nodeType && r.RuleType == GrammarRuleType.Swallowing);
        }

        public IEnumerable<GrammarRule> Rules
        {
            get { return _rules; }
        }
    }
}
