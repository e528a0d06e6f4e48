/*
 * Provides the flat sequence that a list selection view binds to: an optional prompt, then for
 * each category its header when it has a title, followed by its positions. Items are built anew on
 * every enumeration through the two factory functions, so the sequence follows the querist's
 * current filter and collapse state. Collapse changes are made through the mutator and reported
 * back as update ranges holding the start index, the old count and the new count of the affected
 * items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection
{
    public class ListSelectionItemCollection<T> : IReadOnlyCollection<T>
    {
        private readonly IMaybe<T> _prompt;
        private readonly IListSelectionQuerist _querist;
        private readonly IListSelectionMutator _mutator;
        private readonly Func<ListSelectionCategoryPosition, T> _getCategoryControl;
        private readonly Func<ListSelectionPosition, T> _getItemControl;

        public ListSelectionItemCollection(IMaybe<T> prompt, IListSelectionQuerist querist, IListSelectionMutator mutator, Func<ListSelectionCategoryPosition, T> getCategoryControl, Func<ListSelectionPosition, T> getItemControl)
        {
            _prompt = prompt;
            _querist = querist;
            _mutator = mutator;
            _getCategoryControl = getCategoryControl;
            _getItemControl = getItemControl;
        }

        /// <summary>
        /// This is the number of visible rows reported by the querist plus one for a prompt, if
        /// there is one.
        /// </summary>
        public int Count => _querist.CurrentVisibleAmountOfRows() + PromptCount;

        public UpdateRange LongToggleCategory(ListSelectionCategoryPosition category)
        {
            var oldCount = Count;
            // All categories take the opposite of the pressed category's state. Long-pressing an
            // expanded category collapses every category, and long-pressing a collapsed one
            // expands them all.
            SetAllCategoriesCollapsed(!_querist.IsCategoryCollapsed(category));
            var newCount = Count;

            // The range covers the whole list from index 0, since any category may have changed.
            return new UpdateRange(0, oldCount, newCount);
        }

        private void SetAllCategoriesCollapsed(bool collapsed)
        {
            _querist.Categories().ForEach(c => _mutator.SetCategoryCollapsed(c, collapsed));
        }

        public UpdateRange ToggleCategory(ListSelectionCategoryPosition category)
        {
            if (_querist.IsCategoryCollapsed(category))
            {
                _mutator.SetCategoryCollapsed(category, false);
                var rowCount = RowCountForCategory(category.Category);
                // Rows start right after the header. With a prompt and a titled category A listing
                // three positions before B, B's header is at 1 + 4 = 5, so B's rows are inserted
                // from 6, and the range grows from 0 to B's row count.
                return new UpdateRange(IndexOfCategory(category) + 1, 0, rowCount);
            }

            // The rows are counted before collapsing, so the range records how many rows
            // disappear; it then shrinks from that count to 0.
            var numberOfRows = RowCountForCategory(category);
            _mutator.SetCategoryCollapsed(category, true);
            return new UpdateRange(IndexOfCategory(category) + 1, numberOfRows, 0);
        }

        private int PromptCount => _prompt.SelectOrZero(_ => 1);

        private int RowCountForCategory(ListSelectionCategoryPosition category) => _querist.NumberOfPositionsInCategory(category.Category); 

        /// <summary>
        /// Adds up the items of every category before this one, counting each as its positions plus
        /// one for a title.
        /// </summary>
        private int IndexOfCategory(ListSelectionCategoryPosition category) => PromptCount + 
            _querist.Categories().TakeWhile(c => !c.Equals(category)).Sum(NumberOfRowsForCategory);

        private int NumberOfRowsForCategory(ListSelectionCategoryPosition category) => 
            _querist.PositionsInCategory(category.Category).Count() + _querist.TitleOfCategory(category).SelectOrZero(_ => 1);

        public IEnumerator<T> GetEnumerator()
        {
            return GetControls().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetControls().GetEnumerator();
        }

        /// <summary>
        /// Each enumeration runs this iterator again and calls the factories anew, so enumerating
        /// twice creates new control objects.
        /// </summary>
        private IEnumerable<T> GetControls()
        {
            if (_prompt.TryGetValue(out var promptControl))
                yield return promptControl;

            foreach (var category in _querist.Categories())
            {
                if (_querist.TitleOfCategory(category).IsSome())
                {
                    yield return _getCategoryControl(category);
                }

                foreach (var position in _querist.PositionsInCategory(category.Category))
                {
                    yield return _getItemControl(position);
                }
            }
        }
    }
}
