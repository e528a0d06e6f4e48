using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Framework.Parsing
{
    /// <summary>
    /// Kind of a <c>GrammarRuleAtom</c>.
    /// </summary>
    public enum GrammarRuleAtomKind
    {
        /// <summary>
        /// A node (this is a reference to a grammar rule).
        /// </summary>
        Node,

        /// <summary>
        /// The start of a grammar rule.
        /// </summary>
        Start,

        /// <summary>
        /// The end of a grammar rule.
        /// </summary>
        End,

        /// <summary>
        /// A token (this is a match for a lexical token).
        /// </summary>
        Token
    }

    /// <summary>
    /// Represents an atom of a grammar rule, this may refer to another grammar rule (kind <see cref="GrammarRuleAtomKind.Node"/>)
    /// or to a token (kind <see cref="GrammarRuleAtomKind.Token"/>).
    /// </summary>
    public class GrammarRuleAtom
    {
        private readonly List<GrammarRuleAtom> _upcoming = new List<GrammarRuleAtom>();
        private readonly GrammarRuleAtomKind _kind;
        private readonly TokenType? _tokenType;
        private readonly string _nodeType;

        /// <summary>
        /// Creates a new node atom.
        /// </summary>
        /// <param name="type">A <see cref="System.String"/> containing the type of that node.</param>
        /// <returns>The created instance of a <c>GrammarRuleAtom</c> giving a new <see cref="GrammarRuleAtomKind.Node"/>.</returns>
        public static GrammarRuleAtom Node(string type) { return new GrammarRuleAtom(GrammarRuleAtomKind.Node, null, type); }
		
		/// <summary>
        /// Creates a new token atom.
        /// </summary>
        /// <param name="type">A <see cref="TokenType"/> containing the type of that token.</param>
        /// <returns>The created instance of a <c>GrammarRuleAtom</c> giving a new <see cref="GrammarRuleAtomKind.Token"/>.</returns>
        public static GrammarRuleAtom Token(TokenType type) { return new GrammarRuleAtom(GrammarRuleAtomKind.Token, type, null); }

        /// <summary>
        /// Creates a new start atom.
        /// </summary>
        /// <returns>The created instance of a <c>GrammarRuleAtom</c> giving a new <see cref="GrammarRuleAtomKind.Start"/>.</returns>
        public static GrammarRuleAtom Start() { return new GrammarRuleAtom(GrammarRuleAtomKind.Start, null, null); }

        /// <summary>
        /// Creates a new end atom.
        /// </summary>
        /// <returns>The created instance of a <c>GrammarRuleAtom</c> giving a new <see cref="GrammarRuleAtomKind.End"/>.</returns>
        public static GrammarRuleAtom End() { return new GrammarRuleAtom(GrammarRuleAtomKind.End, null, null); }

        /// <summary>
        /// Connects this atom with a following atom. The other atom will instantly be added to the list of upcoming atoms.
        /// </summary>
        /// <param name="other">The atom which follows this atom.</param>
        public void Connect(GrammarRuleAtom other) 
        { 
            // Duplicate connections are ignored, so each successor appears only once in Upcoming,
            // even when the parser connects overlapping sets.
            if (!_upcoming.Contains(other))
                _upcoming.Add(other); 
        }

        /// <summary>
        /// Connects this atom with following atoms. The other atoms will instantly be added to the list of upcoming atoms.
        /// </summary>
        /// <param name="others">The atoms which follow this atom.</param>
        public void Connect(IEnumerable<GrammarRuleAtom> others)
        {
            foreach (var other in others)
                Connect(other);
        }


        /// <summary>
        /// Determines whether this atom is connected to the given atom.
        /// </summary>
        /// <param name="other">The other atom.</param>
        /// <returns><c>True</c> if this atom is connected to the other atom, i.e. whether the other atom follows this atom.</returns>
        public bool IsConnectedto(GrammarRuleAtom other) { return _upcoming.Contains(other); }

        /// <summary>
        /// Gets the kind of this atom, see <see cref="GrammarRuleAtomKind"/>.
        /// </summary>
        public GrammarRuleAtomKind Kind { get { return _kind; } }

        /// <summary>
        /// Gets the associated token type if the kind of this atom is <see cref="GrammarRuleAtomKind.Token"/>.
        /// </summary>
        public TokenType TokenType { get { return _tokenType.Value; } }

        /// <summary>
        /// Gets the associated node type if the kind of this atom is <see cref="GrammarRuleAtomKind.Node"/>.
        /// </summary>
        public string NodeType { get { return _nodeType; } }

        /// <summary>
        /// Gets the atoms following this atom.
        /// </summary>
        public IEnumerable<GrammarRuleAtom> Upcoming { get { return _upcoming; } }		

        /// <summary>
        /// Gets the atoms (of kind <see cref="GrammarRuleAtomKind.Node"/>) following this atom.
        /// </summary>
        public IEnumerable<GrammarRuleAtom> UpcomingNodes { get { return _upcoming.Where(u => u._kind == GrammarRuleAtomKind.Node); } }    
                
        /// <summary>
        /// The constructor is private; atoms are made only through the Node, Token, Start and End
        /// factories.
        /// </summary>
        GrammarRuleAtom(GrammarRuleAtomKind kind, TokenType? tokenType, string nodeType)
        {
            _kind = kind;
            _tokenType = tokenType;
            _nodeType = nodeType;
        }

        /// <summary>
        /// Gets a string representation of this atom.
        /// </summary>
        /// <returns>The string representation.</returns>
        public override string ToString()
        {
            switch (_kind)
            {
                case GrammarRuleAtomKind.End:
                case GrammarRuleAtomKind.Start:
                    return _kind.ToString();
                case GrammarRuleAtomKind.Node:
                    return String.Format("{0}: {1}", _kind, _nodeType);
                case GrammarRuleAtomKind.Token:
                    return String.Format("{0}: {1}", _kind, _tokenType);
                default:
                    return base.ToString();
            }
        }

        /// <summary>
        /// Clones this grammar rule atom.
        /// </summary>
        public GrammarRuleAtom Clone()
        {
            // The clone has no successors, because _upcoming is not copied.
            return new GrammarRuleAtom(_kind, _tokenType, _nodeType);
        }

        /// <summary>
        /// Determines whether this grammar atom matches the given lexical element.
        /// If this atom is a node atom, it will match a node of the same type.
        /// If this atom is a token atom, it will match a lexical token of the same type.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns><c>True</c> if this atom matches the given lexical element; <c>False</c> otherwise.</returns>
        public bool IsMatch(LexicalElement element)
        {
            // A node element is compared with Matches(AbstractNode) and a token element with
            // Matches(Token), so a node atom never matches a token and a token atom never matches
            // a node.
            return element.IsNode ? Matches(element.Node) : Matches(element.Token);
        }

        /// <summary>
        /// Determines whether this node atom matches the given abstract syntax tree node.
        /// </summary>
        /// <param name="node">The syntax tree node of a grammar.</param>
        /// <returns><c>True</c> if this node atoms type is equal to the given nodes type.</returns>
        public bool Matches(AbstractNode node)
        {
            return _kind == GrammarRuleAtomKind.Node && _nodeType == node.Type;
        }

        /// <summary>
        /// Determines whether this node atom matches the given <see cref="Token"/>.
        /// </summary>
        /// <param name="token">The lexical token.</param>
        /// <returns><c>True</c> if this atom matches the given lexical element; <c>False</c> otherwise.</returns>
        public bool Matches(Token token)
        {
            // If _tokenType is null, as it is for every atom that is not a token, the lifted
            // comparison is false, and the kind check already rules those atoms out.
            return _kind == GrammarRuleAtomKind.Token && token.Type == _tokenType;
        }

        /// <summary>
        /// Determines whether this node atom is the end of a grammar rule.
        /// </summary>
        /// <returns><c>True</c> if this atom is an end atom, <c>False</c> otherwise.</returns>
        public bool MatchesEnd()
        {
            return _kind == GrammarRuleAtomKind.End;
        }
    }
}
