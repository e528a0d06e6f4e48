/*
 * Tokenizes source with the Lexer, passing the negation of isGrammar as its flag, wraps the tokens
 * in a stream and lets the grammar derive the tree.
 */
namespace ElbeRix.Framework.Parsing
{
    public static class Parser
    {
        public static AbstractNode Parse(Grammar grammar, string source)
        {
            return Parse(grammar, source, false);
        }
        public static AbstractNode Parse(Grammar grammar, string source, bool isGrammar)
        {
            var stream = new LexicalElementStream(Lexer.TokenizeText(source, !isGrammar), source);
            return grammar.Derive(stream);
        }
    }
}
