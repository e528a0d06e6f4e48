/*
 * Describes a slice of a string by start and count, so the slice can be compared with a character
 * or string without creating a substring.
 */
using System;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    class SubstringRange
    {
        readonly string _source;
        readonly int _start;
        readonly int _count;

        public SubstringRange(string source, int start, int count)
        {
            _source = source;
            _start = start;
            _count = count;
        }

        public bool IsSingleChar => _count == 1;

        public char FirstChar()
        {
            // Reads the character at the start position even when the count is zero.
            return _source[_start];
        }

        public bool IsEqualTo(char c)
        {
            return _count == 1 && _source[_start] == c;
        }

        /// <summary>
        /// Lengths are compared first; with ignoreCase both characters are upper-cased with
        /// Char.ToUpper, which uses the current culture. For source "a like b", start 2 and count
        /// 4, comparing with "LIKE" with ignoreCase true returns true.
        /// </summary>
        public bool IsEqualTo(string s, bool ignoreCase)
        {
            if (s.Length != _count)
            {
                return false;
            }

            for (var i = 0; i < _count; i++)
            {
                char a = s[i];
                char b = _source[i + _start];

                if (ignoreCase)
                {
                    a = Char.ToUpper(a);
                    b = Char.ToUpper(b);
                }

                if (a != b)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
