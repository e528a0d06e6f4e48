using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Framework.Parsing
{
    /// <summary>
    /// Indexed view of the input; nested derivations work by index rather than by consuming
    /// elements.
    /// </summary>
    internal class LexicalElementStream : IEnumerable<LexicalElement>
    {
        private readonly List<LexicalElement> _elements;

        public LexicalElementStream(IEnumerable<Token> tokens, string source)
        {
            _elements = tokens.Select(t => new LexicalElement(t)).ToList();
            Source = source;
        }

        public string Source { get; private set; }

        /// <summary>
        /// Replaces elements [start, start+length) in place with one node element, shifting later
        /// indices down by length-1; e.g. start 2, length 3 over 6 elements leaves 4.
        /// </summary>
        public void SwallowRange(int start, int length, string nodeType)
        {
            var elements = _elements.Skip(start).Take(length).ToList();
            if (length > 1)
            {
                _elements.RemoveRange(start, length - 1);
            }
            // With length 0 the element at start is still overwritten by an empty node, not
            // inserted.
            _elements[start] = new LexicalElement(new AbstractNode(nodeType, elements, Source));
        }

        public LexicalElement this[int index]
        {
            get { return _elements[index]; }
        }

        public int Count { get { return _elements.Count; } }

        #region Implementation of IEnumerable

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        /// <filterpriority>1</filterpriority>
        public IEnumerator<LexicalElement> GetEnumerator()
        {
            return _elements.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _elements.GetEnumerator();
        }

        #endregion
    }
}
