/*
 * Keeps an ordered list of control selectors and reports each change as an UpdateRange of start
 * index, removed count and added count, so a consumer can update only the affected rows. Reads go
 * straight to the underlying list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public class GroupMemberList : IReadOnlyList<IControlSelector>
    {
        private readonly List<IControlSelector> _list = new List<IControlSelector>();

        public UpdateRange Add(IControlSelector item)
        {
            _list.Add(item);

            return new UpdateRange(_list.Count - 1, 0, 1);
        }

        public UpdateRange AddRange(IEnumerable<IControlSelector> items)
        {
            // The input is materialised once, so a lazy sequence is enumerated a single time and
            // the count matches what was added.
            var itemsList = items.ToList();
            _list.AddRange(itemsList);

            // The new items start where the old list ended. With 3 items present and 2 added, this
            // gives start 3 and 2 added; an empty input gives zero added at the end.
            return new UpdateRange(_list.Count - itemsList.Count, 0, itemsList.Count);
        }

        public UpdateRange RemoveFirstWhere<T>(System.Func<T, bool> predicate) where T : IControlSelector
        {
            // Only selectors of type T are tested, so the cast cannot fail, and only the first
            // match is removed.
            var index = _list.FirstIndexWhere(sel => sel is T && predicate((T) sel));

            if (index >= 0)
            {
                _list.RemoveAt(index);
                return new UpdateRange(index, 1, 0);
            }
            return UpdateRange.Empty;          
        }

        public IEnumerator<IControlSelector> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        public int Count => _list.Count;

        public IControlSelector this[int index] => _list[index];
    }
}
