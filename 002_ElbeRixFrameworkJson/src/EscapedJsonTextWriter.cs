/*
 * Escapes text for embedding in a JSON string by writing a backslash before each quote and
 * doubling each backslash, so a"b\c becomes a\"b\\c; other characters and the encoding pass
 * through to the inner writer.
 */
using System.IO;
using System.Text;

namespace ElbeRix.Framework.Json
{
    public class EscapedJsonTextWriter : TextWriter
    {
        private readonly TextWriter _inner;

        public EscapedJsonTextWriter(TextWriter inner)
        {
            _inner = inner;
        }

        public override Encoding Encoding => _inner.Encoding;

        public override void Write(char value)
        {
            if (value == '"')
                _inner.Write('\\');
            else if (value == '\\')
                _inner.Write(value);

            _inner.Write(value);
        }
    }
}
