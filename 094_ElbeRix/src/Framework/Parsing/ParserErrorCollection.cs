/*
 * Append-only list of parser errors: code in this assembly adds through the internal Add, while
 * outside callers can only count and enumerate them, in insertion order.
 */
using System.Collections;
using System.Collections.Generic;

namespace ElbeRix.Framework.Parsing
{
    public class ParserErrorCollection : IEnumerable<ParserError>
    {
        private readonly List<ParserError> _inner = new List<ParserError>();

        internal ParserErrorCollection()
        {
        }

        /// <summary>
        /// No checks are made, so duplicates are kept.
        /// </summary>
        internal void Add(ParserError error)
        {
            _inner.Add(error);
        }

        public int Count
        {
            get { return _inner.Count; }
        }

        public IEnumerator<ParserError> GetEnumerator()
        {
            return _inner.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _inner.GetEnumerator();
        }
    }
}
