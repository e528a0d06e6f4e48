/*
 * Mutable sequence of lexical elements over one source text. It starts as one element per token
 * and is reduced in place as rules match: SwallowRange folds a run of elements into a single node
 * element. The indexer, Count and enumeration always show the current, reduced state.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework;

namespace ElbeRix.Framework.Parsing
{
    internal class LexicalElementStream : IEnumerable<LexicalElement>
    {
        private List<LexicalElement> _elements;
        private readonly string _source;

        public LexicalElementStream(IEnumerable<Token> tokens, string source)
        {
            _elements = tokens.Select(t => new LexicalElement(t)).ToList();
            _source = source;
        }

        public string Source
        {
            get { return _source; }
        }

        public void SwallowRange(int start, int length, string nodeType)
        {
            // The copy is taken before removal so the node keeps the original elements. E.g. with
            // e0 to e6, start 2 and length 3: e2 to e4 are copied, RemoveRange drops e2 and e3, e4
            // shifts into slot 2 and is overwritten, giving e0, e1, node, e5, e6.
            var elements = _elements.Skip(start).Take(length).ToList();
            if (length > 1)
                _elements.RemoveRange(start, length - 1);

            _elements[start] = new LexicalElement(new AbstractNode(nodeType, elements, _source));
        }

        public LexicalElement this[int index]
        {
            get { return _elements[index]; }
        }

        public int Count
        {
            get { return _elements.Count; }
        }

        public IEnumerator<LexicalElement> GetEnumerator()
        {
            return _elements.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _elements.GetEnumerator();
        }
    }
}
