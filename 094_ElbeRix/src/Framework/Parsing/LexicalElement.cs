/*
 * Parse element that wraps either a lexer Token or a built AbstractNode, one per constructor;
 * IsNode and IsToken report which one is set, and ToString labels it with its Type.
 */
using System;

namespace ElbeRix.Framework.Parsing
{
    public class LexicalElement
    {
        public LexicalElement(Token token)
        {
            Token = token;
        }

        public LexicalElement(AbstractNode node)
        {
            Node = node;
        }

        public Boolean IsNode
        {
            get { return Node != null; }
        }

        public Boolean IsToken
        {
            get { return Token != null; }
        }

        public AbstractNode Node { get; private set; }
        public Token Token { get; private set; }

        public override String ToString()
        {
            // The node is checked first, e.g. giving "Node: Rule".
            if (IsNode)
                return String.Format("Node: {0}", Node.Type);

            return String.Format("Token: {0}", Token.Type);
        }
    }
}
