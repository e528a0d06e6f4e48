/*
 * Prefixes each appended line with four spaces per IndentationLevel; callers change the level
 * between AppendLine calls, and the text goes straight into the StringBuilder passed in.
 */
using System.Text;

namespace ElbeRix.Framework.Parsing
{
    class IndentedStringBuilder
    {
        private const string LOTS_OF_SPACES =
            "                                                                ";

        private readonly StringBuilder _builder;

        public IndentedStringBuilder(StringBuilder builder)
        {
            _builder = builder;
        }

        public void AppendLine(string text)
        {
            _builder.AppendLine(CurrentIndent + text);
        }

        public override string ToString()
        {
            return _builder.ToString();
        }

        private string CurrentIndent
        {
            // Level 2 gives the first 8 spaces; a width longer than the constant makes Substring
            // throw.
            get { return LOTS_OF_SPACES.Substring(0, IndentationLevel * 4); }
        }

        public int IndentationLevel { get; set; }
    }
}
