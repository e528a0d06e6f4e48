/*
 * Describes one parse problem: its message, the token where it arose and the node type of the rule
 * that reported it.
 */
namespace ElbeRix.Framework.Parsing
{
    public class ParserError
    {
        internal ParserError(string text, Token token, string ruleName)
        {
            Text = text;
            Token = token;
            RuleName = ruleName;
        }

        public string Text { get; private set; }
        public Token Token { get; private set; }
        public string RuleName { get; private set; }
    }
}
