/*
 * A parse-tree node made of a type name, an ordered list of children and the full source text,
 * plus an optional parser error. Each child is either a token or a nested node. Tokens carry Start
 * and End offsets into the source, and Extract uses them to recover the node's text. Swallow and
 * Append let the parser grow a node at its front or back after construction.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;

#endregion

namespace ElbeRix.Framework.Parsing
{
    public class AbstractNode
    {
        private readonly List<LexicalElement> _children;
        private readonly ParserError _errorOrNull;

        private readonly string _source;

        public AbstractNode(string type, IEnumerable<LexicalElement> children, string source)
            : this(type, children, source, null)
        {
        }

        public AbstractNode(string type, IEnumerable<LexicalElement> children, string source, ParserError errorOrNull)
        {
            Type = type;
            // The children are copied into a new list, so Swallow and Append never alter the
            // caller's sequence.
            _children = new List<LexicalElement>(children);
            _source = source;
            _errorOrNull = errorOrNull;
        }

        public bool HasError
        {
            // The check is recursive: the node reports an error if it or any descendant node was
            // built with one, while token children are skipped.
            get { return _errorOrNull != null || _children.Where(c => c.IsNode).Any(c => c.Node.HasError); }
        }

        public string Extract()
        {
            var firstToken = FirstToken();
            // The span runs from the first token's Start to the last token's End. Tokens at [4,7)
            // and [10,13) give Substring(4, 9), which includes the gap between them. A node
            // without children fails at _children[0].
            return _source.Substring(firstToken.Start, LastToken().End - firstToken.Start);
        }

        internal void Swallow(AbstractNode node)
        {
            // Inserting at index 0 makes the swallowed node the first child, so FirstToken and
            // Extract now begin at its text.
            _children.Insert(0, new LexicalElement(node));
        }

        internal void Append(AbstractNode node)
        {
            _children.Add(new LexicalElement(node));
        }

        public bool IsSingleToken(TokenType token)
        {
            // This is true only for exactly one direct token child of that type. A lone child node
            // that wraps such a token does not count.
            return _children.Count == 1 && _children.First().IsToken && _children.First().Token.Type == token;
        }

        public AbstractNode ChildNode(string type)
        {
            // Returns the first child node of that type, or null when there is none.
            return ChildNodes(type).FirstOrDefault();
        }

        public IEnumerable<AbstractNode> ChildNodes()
        {
            return _children.Where(c => c.IsNode).Select(c => c.Node);
        }

        public IEnumerable<AbstractNode> ChildNodes(string type)
        {
            return ChildNodes().Where(n => n.Type == type);
        }

        public Token FirstToken()
        {
            // Descends through leading child nodes until it reaches a token. LastToken does the
            // same from the end.
            return _children[0].IsToken ? _children[0].Token : _children[0].Node.FirstToken();
        }

        public Token LastToken()
        {
            return _children.Last().IsToken ? _children.Last().Token : _children.Last().Node.LastToken();
        }

        public IEnumerable<LexicalElement> Elements
        {
            get { return _children; }
        }

        public string Type { get; private set; }

        public override string ToString()
        {
            return '$' + Type;
        }
    }
}
