using System.Collections;
using System.Collections.Generic;

namespace ElbeRix.Framework.Parsing
{
    /// <summary>
    /// Read-only to callers; only the parsing code can add errors.
    /// </summary>
    public class ParserErrorCollection : IEnumerable<ParserError>
    {
        private readonly List<ParserError> _inner = new List<ParserError>();

        internal ParserErrorCollection()
        {
        }

        /// <summary>
        /// Errors are kept in the order they are added, and duplicates are kept.
        /// </summary>
        internal void Add(ParserError error)
        {
            _inner.Add(error);
        }

        public int Count { get { return _inner.Count; } }
        #region Implementation of IEnumerable

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        /// <filterpriority>1</filterpriority>
        public IEnumerator<ParserError> GetEnumerator()
        {
            return _inner.GetEnumerator();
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
            return _inner.GetEnumerator();
        }
        #endregion
    }
}
