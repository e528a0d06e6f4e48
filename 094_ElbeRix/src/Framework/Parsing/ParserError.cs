/*
 * Immutable record of one parse error: message text, offending token and rule name, created only
 * inside this assembly.
 */
namespace ElbeRix.Framework.Parsing
{
    public class ParserError
    {
        internal ParserError(string text, Token token, string ruleName)
        {
            this.Text = text;
            this.Token = token;
            this.RuleName = ruleName;
        }

        public string Text { get; private set; }

        public Token Token { get; private set; }

        public string RuleName { get; private set; }
    }
}
