/*
 * Wraps a StringBuilder so each appended line is prefixed with four spaces per IndentationLevel,
 * cut from the start of a fixed run of spaces.
 */
using System.Text;

namespace ElbeRix.Framework.Parsing
{
    internal class IndentedStringBuilder
    {
        private readonly StringBuilder _builder;

        public IndentedStringBuilder(StringBuilder builder)
        {
            _builder = builder;
        }

        private const string LOTS_OF_SPACES = "                                                                ";

        public void AppendLine(string text)
        {
            _builder.AppendLine(CurrentIndent + text);
        }

        public override string ToString()
        {
            return _builder.ToString();
        }

        public int IndentationLevel { get; set; }
        /// <summary>
        /// A negative level, or one needing more spaces than the constant holds, makes Substring
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        private string CurrentIndent { get { return LOTS_OF_SPACES.Substring(0, IndentationLevel * 4); } }
    }
}
