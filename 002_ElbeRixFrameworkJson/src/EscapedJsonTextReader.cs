/*
 * Reads through another reader, dropping each backslash and keeping the character after it, which
 * undoes EscapedJsonTextWriter: \" becomes " and \\ becomes \. One character is read ahead into
 * _current, and Peek returns it.
 */
using System.IO;

namespace ElbeRix.Framework.Json
{
    public class EscapedJsonTextReader : TextReader
    {
        private readonly TextReader _inner;
        private int _current;

        public EscapedJsonTextReader(TextReader inner)
        {
            _inner = inner;
            _current = _inner.Read();
        }

        public override int Peek()
        {
            return _current;
        }

        public override int Read()
        {
            int read = _current;
            int nextChar = _inner.Read();
            if (nextChar == '\\')
            {
                nextChar = _inner.Read();
            }

            _current = nextChar;
            return read;
        }
    }
}
