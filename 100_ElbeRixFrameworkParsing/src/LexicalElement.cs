/*
 * Holds one stream element, either a lexer token or a derived node; each constructor sets exactly
 * one, so IsNode and IsToken tell which.
 */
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

        public bool IsNode { get { return Node != null; } }
        public bool IsToken { get { return Token != null; } }
        public AbstractNode Node { get; private set; }
        public Token Token { get; private set; }

        public override string ToString()
        {
            if(IsNode)
            {
                return string.Format("Node: {0}", Node.Type);
            }
            // Any element not holding a node is reported as a token.
            return string.Format("Token: {0}", Token.Type);
        }
    }
}
