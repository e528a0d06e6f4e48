/*
 * Derives syntax nodes from a LexicalElementStream by walking a rule's graph of atoms. Token atoms
 * consume matching elements directly, and node atoms recurse into the substitution rule the lookup
 * returns for that node type; a rule succeeds once an End atom is reachable. After each successful
 * derivation, the swallowing rules for the node type are tried again and again at the stopping
 * index, each folding the node built so far into a new one. Elements that fit nowhere become
 * "_error" nodes instead of aborting the parse.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Framework.Parsing
{
    public class GrammarRule
    {
        internal GrammarRule(string nodeType, string swallowingType, GrammarRuleAtom start, GrammarRuleType type)
        {
            NodeType = nodeType;
            SwallowingType = swallowingType;
            Start = start;
            RuleType = type;
        }

        public GrammarRuleType RuleType { get; private set; }

        internal AbstractNode Derive(LexicalElementStream stream, IGrammarRuleLookup lookup)
        {
            // Top-level entry: passing false makes any elements left after the swallowing loop get
            // appended as one "_error" node, so the whole stream is accounted for.
            return TryDeriveAndGetEaten(stream, 0, lookup, false).IfNotNull(r => r.Node);
        }

        internal bool IsLeftRecursive(IGrammarRuleLookup lookup)
        {
            return CanStartWithNodeType(NodeType, Enumerable.Empty<GrammarRule>(), lookup);
        }

        /// <summary>
        /// Follows only the node atoms directly after Start, recursing into each one's substitution
        /// rule; visited holds the rules on the current path, so a cycle of rules that never
        /// reaches nodeType ends with false instead of recursing forever.
        /// </summary>
        private bool CanStartWithNodeType(string nodeType, IEnumerable<GrammarRule> visited, IGrammarRuleLookup lookup)
        {
            if (visited.Contains(this))
            {
                return false;
            }
            if(Start.UpcomingNodes.Any(n => n.NodeType == nodeType))
            {
                return true;
            }
            return Start.UpcomingNodes.Select(a => lookup.GetSubstitutionRule(a.NodeType)).Any(r => r.CanStartWithNodeType(nodeType, visited.And(this), lookup));
        }

        internal DerivationResult TryDeriveAndGetEaten(LexicalElementStream stream, int start, IGrammarRuleLookup lookup)
        {
            return TryDeriveAndGetEaten(stream, start, lookup, true);
        }

        /// <summary>
        /// Example: for a node A derived over indices 0 to 2, and a swallowing rule that starts at
        /// index 3 and stops at 6, the loop folds A into the new node, sets index to 6 and tries
        /// again; it ends when no swallowing rule can start or derive at index.
        /// </summary>
        internal DerivationResult TryDeriveAndGetEaten(LexicalElementStream stream, int start, IGrammarRuleLookup lookup, bool allowExitBeforeEOF)
        {
            var result = TryDerive(stream, start, lookup);
            if (result == null)
            {
                return null;
            }
            //Try Swallowing loop
            var index = result.StoppedAtIndex;
            var lastNode = result.Node;
            while (index < stream.Count)
            {
                // Only swallowing rules whose first atoms can accept stream[index] are derived,
                // and the first non-null derivation wins, so the order GetSwallowingRules returns
                // decides ties.
                var swallowResult = lookup.GetSwallowingRules(NodeType)
                                            .Where(r => r.CanStartWith(stream[index], lookup))
                                            .Select(r => r.TryDerive(stream, index, lookup))
                                            .FirstOrDefault(r => r != null);
                if (swallowResult == null)
                {
                    break;
                }
                // Hands the node built so far to the first child of the new node via Swallow, then
                // continues from the new node, so each further swallow wraps the whole chain built
                // so far.
                swallowResult.Node.ChildNodes().First().Swallow(lastNode);
                lastNode = swallowResult.Node;
                index = swallowResult.StoppedAtIndex;
                // result is replaced so the returned node and StoppedAtIndex cover everything
                // swallowed.
                result = swallowResult;
            }
            // Only at top level: nested calls pass true because their caller keeps consuming from
            // the returned index.
            if (index < stream.Count && !allowExitBeforeEOF)
            {
                lastNode.Append(new AbstractNode("_error", stream.Skip(index), stream.Source,
                                                 new ParserError("Unexpected tokens", stream[index].Token, NodeType)));
            }
            return result;
        }

        /// <summary>
        /// Tries the substitution rule of each node atom following atom, in order; because
        /// candidates is a lazy query, rules are derived only until one yields an error-free node.
        /// Example: with upcoming nodes A and B, if A derives with an error and B cleanly, B is
        /// returned; if both have errors, A's result is returned; if neither derives, null.
        /// </summary>
        private DerivationResult TryDeriveNext(LexicalElementStream stream, int start, IGrammarRuleLookup lookup, GrammarRuleAtom atom)
        {
            //Check overlaps first.
            var candidates = atom.UpcomingNodes.Select(u => lookup.GetSubstitutionRule(u.NodeType))
                                               .Select(r => r.TryDeriveAndGetEaten(stream, start, lookup))
                                               .Where(r => r != null);
            DerivationResult firstResult = null;
            foreach(var candidate in candidates)
            {
                if(firstResult == null)
                {
                    firstResult = candidate;
                }
                if(!candidate.Node.HasError)
                {
                    return candidate;
                }
            }
            return firstResult;
        }

        /// <summary>
        /// True if any atom right after Start is a token atom matching firstElement (&amp;&amp;
        /// binds before ||) or a node atom whose substitution rule can itself start with it; an End
        /// atom right after Start never counts, so a rule that may match nothing cannot start.
        /// </summary>
        private bool CanStartWith(LexicalElement firstElement, IGrammarRuleLookup lookup)
        {
            return Start.Upcoming.Any(a => a.Kind == GrammarRuleAtomKind.Token && a.IsMatch(firstElement) ||
                                          (a.Kind == GrammarRuleAtomKind.Node && lookup.GetSubstitutionRule(a.NodeType).CanStartWith(firstElement, lookup)));
        }

        /// <summary>
        /// Returns null when start is past the stream or the first element cannot open the rule.
        /// Example: for Start, Token(Symbol), End on [Symbol, Semicolon] from 0, Symbol is
        /// consumed, Semicolon matches nothing and no sub-rule derives, End is reachable, so the
        /// node holds one element and StoppedAtIndex is 1.
        /// </summary>
        private DerivationResult TryDerive(LexicalElementStream stream, int start, IGrammarRuleLookup lookup)
        {
            if(start >= stream.Count)
            {
                return null;
            }
            if (!CanStartWith(stream[start], lookup))
            {
                return null;
            }
            var current = Start;
            var index = start;
            var contents = new List<LexicalElement>();
            while (index < stream.Count)
            {
                // Direct matches are tried before sub-rules; the element may be a token or a node
                // already in the stream.
                var x = current.Upcoming.FirstOrDefault(a => a.IsMatch(stream[index]));
                if (x != null)
                {
                    contents.Add(stream[index++]);
                    current = x;
                    continue;
                }
                var derived = TryDeriveNext(stream, index, lookup, current);
                // A failed or erroneous sub-derivation ends the rule here when End is reachable,
                // leaving the element for the caller; an erroneous one is otherwise accepted
                // below.
                if (derived == null || derived.Node.HasError)
                {
                    var end = current.Upcoming.Any(a => a.MatchesEnd());
                    if (end)
                    {
                        return new DerivationResult { Node = CreateNode(contents, stream.Source), StoppedAtIndex = index };
                    }
                }
                // Nothing fits and the rule cannot end: the element is wrapped in an "_error" node
                // and skipped while current stays put, so later elements are retried against the
                // same atoms.
                if (derived == null)
                {
                    contents.Add(new LexicalElement(new AbstractNode("_error", stream[index].Yield(), stream.Source, new ParserError("Unexpected token", stream[index].Token, NodeType))));
                    index++;
                    continue;
                }

                contents.Add(new LexicalElement(derived.Node));
                // The derived node's type selects which following atom becomes current.
                current = current.Upcoming.First(u => u.Matches(derived.Node));
                index = derived.StoppedAtIndex;
            }
            // Stream ended: success only if End is reachable from the current atom, otherwise the
            // rule fails with null.
            if (current.Upcoming.Any(a => a.MatchesEnd()))
            {
                return new DerivationResult { Node = CreateNode(contents, stream.Source), StoppedAtIndex = index };
            }
            return null;
        }

        /// <summary>
        /// A swallowing rule yields a NodeType node whose only child is a SwallowingType node
        /// holding the contents, so the result still matches atoms expecting NodeType; a normal
        /// rule yields the NodeType node directly.
        /// </summary>
        private AbstractNode CreateNode(IEnumerable<LexicalElement> contents, string source)
        {
            var result = new AbstractNode(RuleType == GrammarRuleType.Swallowing ? SwallowingType : NodeType, contents, source);
            if(RuleType == GrammarRuleType.Swallowing)
            {
                return new AbstractNode(NodeType, new LexicalElement(result).Yield(), source);
            }
            return result;
        }

        internal IEnumerable<GrammarRuleAtom> AllAtoms
        {
            get { return ListAtoms(Start, new HashSet<GrammarRuleAtom>()); }
        }

        /// <summary>
        /// visited holds only the current path and is emptied on the way back, so cycles stop but
        /// an atom reached by several paths is listed once per path: for Start to A to C and Start
        /// to B to C, C appears twice.
        /// </summary>
        private static IList<GrammarRuleAtom> ListAtoms(GrammarRuleAtom start, HashSet<GrammarRuleAtom> visited)
        {
            if (visited.Contains(start))
            {
                return new List<GrammarRuleAtom>();
            }
            visited.Add(start);
            var result = new List<GrammarRuleAtom>();
            result.Add(start);
            foreach (var atom in start.Upcoming)
            {
                result.AddRange(ListAtoms(atom, visited));
            }
            visited.Remove(start);
            return result;
        }

        public string NodeType { get; private set; }
        public string SwallowingType { get; private set; }
        public GrammarRuleAtom Start { get; private set; }

        public override string ToString()
        {
            return string.Format("Rule: {0}", NodeType);
        }

        #region Nested type: DerivationResult

        /// <summary>
        /// StoppedAtIndex is the index just after the last consumed element, where the caller
        /// continues.
        /// </summary>
        public class DerivationResult
        {
            public AbstractNode Node;
            public int StoppedAtIndex;
        }

        #endregion
    }
}
