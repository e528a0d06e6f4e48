/*
 * Represents one position in a rule's graph: Start and End markers, atoms matching a lexer token
 * type and atoms matching a derived node type, each linked to the atoms that may follow it.
 * GrammarRule walks these links from Start, using IsMatch and Matches to test stream elements and
 * MatchesEnd to decide whether the rule may stop there.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Framework.Parsing
{
    public class GrammarRuleAtom
    {
        public static GrammarRuleAtom Node(string type)
        {
            return new GrammarRuleAtom(GrammarRuleAtomKind.Node, null, type);
        }

        public static GrammarRuleAtom Token(TokenType type)
        {
            return new GrammarRuleAtom(GrammarRuleAtomKind.Token, type, null);
        }

        public static GrammarRuleAtom Start()
        {
            return new GrammarRuleAtom(GrammarRuleAtomKind.Start, null, null);
        }

        public static GrammarRuleAtom End()
        {
            return new GrammarRuleAtom(GrammarRuleAtomKind.End, null, null);
        }

        /// <summary>
        /// Outgoing edges in insertion order; Connect keeps them free of duplicates, and
        /// GrammarRule tries them in this order.
        /// </summary>
        private readonly List<GrammarRuleAtom> _upcoming = new List<GrammarRuleAtom>();
        private readonly GrammarRuleAtomKind _kind;
        private readonly TokenType? _tokenType;
        private readonly string _nodeType;

        private GrammarRuleAtom(GrammarRuleAtomKind kind, TokenType? tokenType, string nodeType)
        {
            _kind = kind;
            _tokenType = tokenType;
            _nodeType = nodeType;
        }

        public void Connect(GrammarRuleAtom other)
        {
            if(!_upcoming.Contains(other))
            {
                _upcoming.Add(other);
            }
        }

        public void Connect(IEnumerable<GrammarRuleAtom> others)
        {
            foreach(var other in others)
            {
                Connect(other);
            }
        }

        public bool IsConnectedto(GrammarRuleAtom other)
        {
            return _upcoming.Contains(other);
        }

        public GrammarRuleAtomKind Kind { get { return _kind; } }
        /// <summary>
        /// Valid only on token atoms: for other kinds _tokenType is null and Value throws
        /// InvalidOperationException.
        /// </summary>
        public TokenType TokenType { get { return _tokenType.Value; } }
        public string NodeType { get { return _nodeType; } }
        public IEnumerable<GrammarRuleAtom> Upcoming { get{ return _upcoming; } }
        public IEnumerable<GrammarRuleAtom> UpcomingNodes { get { return _upcoming.Where(u => u._kind == GrammarRuleAtomKind.Node); } }

        public override string ToString()
        {
            switch(_kind)
            {
                case GrammarRuleAtomKind.End:
                case GrammarRuleAtomKind.Start:
                    return _kind.ToString();
                case GrammarRuleAtomKind.Node:
                    return string.Format("{0}: {1}", _kind, _nodeType);
                case GrammarRuleAtomKind.Token:
                    return string.Format("{0}: {1}", _kind, _tokenType);
            }
            return base.ToString();
        }

        /// <summary>
        /// Copies kind and type only; the clone starts with no connections.
        /// </summary>
        public GrammarRuleAtom Clone()
        {
            return new GrammarRuleAtom(_kind, _tokenType, _nodeType);
        }

        /// <summary>
        /// Nodes are checked against node atoms by type name, tokens against token atoms by token
        /// type; Start and End atoms match nothing.
        /// </summary>
        public bool IsMatch(LexicalElement element)
        {
            if(element.IsNode)
            {
                return Matches(element.Node);
            }
            return Matches(element.Token);
        }

        public bool Matches(AbstractNode node)
        {
            return _kind == GrammarRuleAtomKind.Node && _nodeType == node.Type;
        }

        public bool Matches(Token token)
        {
            return _kind == GrammarRuleAtomKind.Token && token.Type == _tokenType;
        }

        public bool MatchesEnd()
        {
            return _kind == GrammarRuleAtomKind.End;
        }
    }

    internal static class GrammarRuleAtomEnumerableExtensions
    {
        /// <summary>
        /// Connects each atom in atoms to every target; edges that already exist are skipped by
        /// Connect.
        /// </summary>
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
