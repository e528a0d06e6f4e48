/*
 * Entry point that tokenizes source text, wraps the tokens in a LexicalElementStream and asks the
 * given grammar to derive a node tree from them.
 */
using System;
using ElbeRix.Framework;

namespace ElbeRix.Framework.Parsing
{
    public static class Parser
    {
        /// <summary>
        /// Parses as ordinary source, not as grammar text.
        /// </summary>
        public static AbstractNode Parse(Grammar grammar, String source)
        {
            return Parse(grammar, source, false);
        }

        public static AbstractNode Parse(Grammar grammar, String source, bool isGrammar)
        {
            var lexer = Lexer.TokenizeText(source, !isGrammar);
            var tokens = new LexicalElementStream(lexer, source);

            var result = grammar.Derive(tokens);
            return result;
        }
    }
}
