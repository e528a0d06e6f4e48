/*
 * Derives syntax tree nodes from a stream of lexical elements by walking each rule's graph of
 * atoms from Start to an End atom. TryDerive follows the graph, consuming matching tokens and
 * nodes directly and otherwise recursing into other rules through the lookup via TryDeriveNext.
 * TryDeriveAndGetEaten then lets swallowing rules absorb the node just built, repeatedly.
 * Unmatched tokens are wrapped in "_error" nodes instead of aborting, so a derivation can succeed
 * with errors inside.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ElbeRix.Framework.Util;

namespace ElbeRix.Framework.Parsing
{
    /// <summary>
    /// Describes the type of a <c>GrammarRule</c>.
    /// </summary>
    public enum GrammarRuleType
    {
        /// <summary>
        /// The rule is a substitution-rule, replacing every match with its contents.
        /// </summary>
        Substitution,

        /// <summary>
        /// The rule is a swallow-rule, taking the preceding element as it's first element.
        /// </summary>
        Swallowing
    }

    /// <summary>
    /// Represents a rule in a grammar, used for parsing an input.
    /// </summary>
    public class GrammarRule
    {
        /// <summary>
        /// Gets the type of the rule.
        /// </summary>
        public GrammarRuleType RuleType { get; private set; }

        /// <summary>
        /// Gets the type of nodes created by this rule.
        /// </summary>
        public string NodeType { get; private set; }

        /// <summary>
        /// Gets the type of nodes created by this rule if the it is of type <c>Swallowing</c>.
        /// </summary>
        public string SwallowingType { get; private set; }

        /// <summary>
        /// Gets the start of this rule.
        /// On this node, the derivation of this rule begins (following upcoming nodes and tokens in
        /// from the stream until reaching an end node).
        /// </summary>
        public GrammarRuleAtom Start { get; private set; }

        internal GrammarRule(string nodeType, string swallowingType, GrammarRuleAtom start, GrammarRuleType type)
        {
            NodeType = nodeType;
            SwallowingType = swallowingType;
            Start = start;
            RuleType = type;
        }

        /// <summary>
        /// Derives from element 0 with allowExitBeforeEOF false, so elements left over are attached
        /// to the node as an "_error" child rather than ignored.
        /// </summary>
        internal AbstractNode Derive(LexicalElementStream stream, IGrammarRuleLookup lookup)
        {
            var derivation = TryDeriveAndGetEaten(stream, 0, lookup, false);
            return derivation.IfNotNull(r => r.Node);
        }

        internal bool IsLeftRecursive(IGrammarRuleLookup lookup)
        {
            return CanStartWithNodeType(this.NodeType, Enumerable.Empty<GrammarRule>(), lookup);
        }

		/// <summary>
		/// Left recursion means a node of nodeType can come first, looking only at node atoms right
		/// after Start and, recursively, at their substitution rules; rules already on the chain
		/// are skipped so other cycles end. Example: $A = $B x; $B = $A y; makes A left-recursive,
		/// while $A = x $A; does not.
		/// </summary>
		private bool CanStartWithNodeType(string nodeType, IEnumerable<GrammarRule> visited, IGrammarRuleLookup lookup)
        {
            if (Start.UpcomingNodes.Any(n => n.NodeType == nodeType))
                return true;
            else
                return Start.UpcomingNodes
                        .Select(a => lookup.GetSubstitutionRule(a.NodeType))
                        .Where(r => !visited.Contains(r))
                        .Any(r => r.CanStartWithNodeType(nodeType, visited.And(this), lookup));
        }

        /// <summary>
        /// Represents the result of a derivation.
        /// </summary>
        public class DerivationResult 
        {
            /// <summary>
            /// Gets the derived node.
            /// </summary>
            public AbstractNode Node;
            
            /// <summary>
            /// Gets the index of the element in the input stream where the derivation of this rule stopped.
            /// </summary>
            public int StoppedAtIndex;
        }
        
        internal DerivationResult TryDeriveAndGetEaten(LexicalElementStream stream, int start, IGrammarRuleLookup lookup)
        {
            return TryDeriveAndGetEaten(stream, start, lookup, true);
        }

        /// <summary>
        /// Returns null when this rule cannot derive at start. The node keeps type NodeType after
        /// each swallow, so swallowing rules for NodeType are retried until none derives at the
        /// current index.
        /// </summary>
        internal DerivationResult TryDeriveAndGetEaten(LexicalElementStream stream, int start, IGrammarRuleLookup lookup, bool allowExitBeforeEOF)
        {
            var derived = this.TryDerive(stream, start, lookup);

            if (derived == null)
                return null;

            int index = derived.StoppedAtIndex;
            AbstractNode node = derived.Node;

            while (index < stream.Count)
            {
                // Select is lazy, so FirstOrDefault stops at the first swallowing rule that
                // derives.
                var swallowingRules = lookup.GetSwallowingRules(NodeType).Where(r => r.CanStartWith(stream[index], lookup));
                var swallowingDerivation = swallowingRules.Select(r => r.TryDerive(stream, index, lookup)).FirstOrDefault(r => r != null);

                if (swallowingDerivation != null)
                {
                    // A swallowing node is NodeType wrapping a SwallowingType node (see
                    // CreateNode); that inner node takes the node built so far and the wrapper
                    // becomes current, so chains swallow repeatedly.
                    swallowingDerivation.Node.ChildNodes().First().Swallow(node);
                    node = swallowingDerivation.Node;
                    index = swallowingDerivation.StoppedAtIndex;
                    derived = swallowingDerivation;
                }
                else
                {
                    break;
                }
            }
            
            // Only the call from Derive passes false; nested calls stop early so the enclosing
            // rule continues from StoppedAtIndex.
            if (index < stream.Count && !allowExitBeforeEOF)
            {
                // Not eaten, but maybe everything after this node would be an error anyway, return what we have
                node.Append(new AbstractNode("_error", stream.Skip(index), stream.Source, 
                                             new ParserError("Unexpected tokens", stream[index].Token, this.NodeType)));
            }

            return derived;
        }

        /// <summary>
        /// Tries the rules of the node atoms after atom lazily in order: the first error-free
        /// result wins, else the first erroneous one, else null.
        /// </summary>
        private DerivationResult TryDeriveNext(LexicalElementStream stream, int start, 
                                               IGrammarRuleLookup lookup, GrammarRuleAtom atom)
        {
            var derived = atom.UpcomingNodes.Select(u => lookup.GetSubstitutionRule(u.NodeType))
                            .Select(r => r.TryDeriveAndGetEaten(stream, start, lookup))
                            .Where(r => r != null);

            DerivationResult firstMatch = null;
            foreach (var result in derived)
            {
                if (firstMatch == null)
                    firstMatch = result;

                if (!result.Node.HasError)
                    return result;
            }

			return firstMatch;
        }

        /// <summary>
        /// Success needs a token atom to match somewhere down the chain, so an element that is
        /// already a node never satisfies this check.
        /// </summary>
        private bool CanStartWith(LexicalElement firstElement, IGrammarRuleLookup lookup)
        {
            return Start.Upcoming.Any(a =>
                                      (a.Kind == GrammarRuleAtomKind.Token && a.IsMatch(firstElement)) ||
                                      (a.Kind == GrammarRuleAtomKind.Node && lookup.GetSubstitutionRule(a.NodeType).CanStartWith(firstElement, lookup))
                                     );
        }

        /// <summary>
        /// Example $Pair = number comma number; on [number, comma]: both are consumed, input ends
        /// on the comma atom, which cannot reach End, so null is returned.
        /// </summary>
        private DerivationResult TryDerive(LexicalElementStream stream, int start, IGrammarRuleLookup lookup)
        {
            if (start >= stream.Count)
                return null;

            if (!CanStartWith(stream[start], lookup))
                return null;

            var atom = Start;
            var index = start;
            var found = new List<LexicalElement>();

            while (index < stream.Count)
            {
                var followed = atom.Upcoming.FirstOrDefault(a => a.IsMatch(stream[index]));

                if (followed != null)
                {
                    found.Add(stream[index++]);
                    atom = followed;
                    continue;
                }

                var derived = TryDeriveNext(stream, index, lookup, atom);

                // If the current atom may be followed by End, a failed or erroneous sub-derivation
                // ends the rule here, leaving index for the caller and dropping the erroneous
                // node.
                if (derived == null || derived.Node.HasError)
                {
                    if (atom.Upcoming.Any(a => a.MatchesEnd()))
                    {
                        return new DerivationResult { Node = CreateNode(found, stream.Source), StoppedAtIndex = index };
                    }
                }

                // The element becomes an "_error" node and is skipped while the atom stays put.
                if (derived == null)
                {
                    found.Add(new LexicalElement(new AbstractNode("_error", new LexicalElement[] { stream[index] }, stream.Source, 
                                                                   new ParserError("Unexpected token", stream[index].Token, this.NodeType))));
                    index++;
                    continue;
                }

                found.Add(new LexicalElement(derived.Node));
                atom = atom.Upcoming.First(u => u.Matches(derived.Node));
                index = derived.StoppedAtIndex;
            }

            if (atom.Upcoming.Any(a => a.MatchesEnd()))
            {
                return new DerivationResult { Node = CreateNode(found, stream.Source), StoppedAtIndex = index };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Example: contents [plus, Term] with NodeType Expr and SwallowingType Sum give
        /// Expr(Sum(plus, Term)).
        /// </summary>
        private AbstractNode CreateNode(IEnumerable<LexicalElement> contents, string source)
        {
            var nodeType = RuleType == GrammarRuleType.Swallowing ? SwallowingType : NodeType;
            var node = new AbstractNode(nodeType, contents, source);

            if (RuleType == GrammarRuleType.Swallowing)
                return new AbstractNode(NodeType, new LexicalElement[] { new LexicalElement(node) }, source);
            
            return node;
        }

        internal IEnumerable<GrammarRuleAtom> AllAtoms
        {
            get
            {
                return ListAtoms(Start, new HashSet<GrammarRuleAtom>());
            }
        }

        /// <summary>
        /// visited holds only the current path and is unwound, so cycles from * or + stop, but an
        /// atom reached by several paths is listed once per path.
        /// </summary>
        private static IList<GrammarRuleAtom> ListAtoms(GrammarRuleAtom start, HashSet<GrammarRuleAtom> visited)
        {
            if (visited.Contains(start))
                return new List<GrammarRuleAtom>();

            visited.Add(start);
            var list = new List<GrammarRuleAtom>();
            list.Add(start);

            foreach (var a in start.Upcoming)
                list.AddRange(ListAtoms(a, visited));

            visited.Remove(start);
            return list;
        }

        public override string ToString()
        {
            return String.Format("Rule: {0}", NodeType);
        }
    }
}
