/*
 * A parse-tree node holds a type name, an ordered list of children that are each a token or
 * another node, the shared source text and an optional error. Error checks and first/last-token
 * lookups recurse into nested nodes, and Extract uses those tokens to cut text from the source.
 * Swallow and Append let a parser grow a node after it is built.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Framework.Parsing
{
    public class AbstractNode
    {
        private readonly List<LexicalElement> _children;
        private readonly string _source;
        private readonly ParserError _errorOrNull;

        public AbstractNode(string type, IEnumerable<LexicalElement> children, string source)
            : this(type, children, source, null) { }

        public AbstractNode(string type, IEnumerable<LexicalElement> children, string source, ParserError errorOrNull)
        {
            Type = type;
            // Copies the children, so later Swallow and Append calls do not touch the caller's
            // sequence.
            _children = new List<LexicalElement>(children);
            _source = source;
            _errorOrNull = errorOrNull;
        }

        internal void Swallow(AbstractNode node)
        {
            // Inserts at index 0, so the swallowed node becomes the first child and FirstToken
            // then comes from inside it.
            _children.Insert(0, new LexicalElement(node));
        }

        internal void Append(AbstractNode node)
        {
            _children.Add(new LexicalElement(node));
        }

        public bool HasError
        {
            get
            {
                return _errorOrNull != null
                       || _children.Where(c => c.IsNode).Any(c => c.Node.HasError);
            }
        }

        public string Extract()
        {
            var first = FirstToken();
            // Spans from the first token's Start to the last token's End; e.g. Start 4 and End 10
            // give Substring(4, 6).
            return _source.Substring(first.Start, LastToken().End - first.Start);
        }

        public bool IsSingleToken(TokenType token)
        {
            return _children.Count == 1
                   && _children.First().IsToken
                   && _children.First().Token.Type == token;
        }

        public AbstractNode ChildNode(string type)
        {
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
            // A node with no children makes this indexer throw.
            if (_children[0].IsToken)
            {
                return _children[0].Token;
            }
            return _children[0].Node.FirstToken();
        }

        public Token LastToken()
        {
            if (!_children.Last().IsToken)
            {
                return _children.Last().Node.LastToken();
            }
            return _children.Last().Token;
        }

        public IEnumerable<LexicalElement> Elements
        {
            get { return _children; }
        }

        public string Type { get; private set; }

        public override string ToString()
        {
            return "$" + Type;
        }
    }
}
