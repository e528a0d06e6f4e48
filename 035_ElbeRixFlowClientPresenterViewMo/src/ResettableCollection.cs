/*
 * Extends ObservableCollection with batch operations. AddRange, InsertRange, Reset and RemoveRange
 * change the protected Items list directly, which raises no per-item events, and then raise one
 * CollectionChanged event for the whole batch. ReplaceRange instead goes through the base RemoveAt
 * and Insert, so it raises one event per item. NotifyReset raises a Reset event without changing
 * the contents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Specialized;
using System.Linq.Expressions;
using System.ComponentModel;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class ResettableCollection<T> : ObservableCollection<T>
    {
        public ResettableCollection()
        {
        }

        public ResettableCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        public ResettableCollection(List<T> list) : base(list)
        {
        }

        public void AddRange(IEnumerable<T> range)
        {
            AddRange(range, false);
        }

        private void AddRange(IEnumerable<T> range, bool doReset)
        {
            // The count taken before adding is the index of the first new item, which the Add
            // event reports.
            var index = Items.Count;
            var totalCount = 0;

            var list = range.ToList();

            foreach (var item in list)
            {
                Items.Add(item);
                totalCount++;
            }

            if (totalCount > 0)
            {
                // These are the property notifications the base class raises on a single change,
                // raised once for the whole batch.
                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));

                // A single added item uses the single-item Add event, with this.Last() as the item
                // just appended.
                if (totalCount == 1)
                {
                    if (doReset)
                        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    else
                        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, this.Last(), index));
                    return;
                }

                if (doReset)
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                else
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, list, index));
            }
            else if (doReset)
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void InsertRange(IEnumerable<T> range, int startPosition)
        {
            var position = startPosition;
            var list = range.ToList();

            foreach (var item in list)
            {
                Items.Insert(position, item);
                position += 1;
            }
            // The event carries the materialized list of the inserted items.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, list, startPosition));
        }

        public void ReplaceRange(int start, int count, IEnumerable<T> newItems)
        {
            // Removing at start again and again shifts later items down. For example, start 2 and
            // count 3 remove the items originally at 2, 3 and 4, giving three events before the
            // inserts.
            for (var i = 0; i < count; i++)
                RemoveAt(start);

            var index = start;
            foreach (var item in newItems)
            {
                Insert(index++, item);
            }
        }

        /// <summary>
        /// Items.Clear raises nothing by itself, and AddRange with doReset raises the single Reset
        /// event.
        /// </summary>
        public void Reset(IEnumerable<T> range)
        {
            Items.Clear();
            AddRange(range, true);
        }

        public void RemoveRange(IEnumerable<T> range, bool doReset)
        {
            var items = range.ToList();
            var pos = Items.IndexOf(items.FirstOrDefault());
            // Contiguity is checked before any removal: each item must sit at pos + i. Items at 4,
            // 5 and 6 give one Remove event at 4, while items at 4 and 6 give a Reset.
            var contiguous = items.Select((item, i) => Items.IndexOf(item) == pos + i).All(x => x);

            foreach (var item in items)
            {
                // Remove deletes the first equal element, so duplicates are removed one occurrence
                // per entry in the range.
                Items.Remove(item);
            }

            NotifyCollectionChangedEventArgs e =
                doReset || !contiguous
                    ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)
                    : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, items, pos);

            OnCollectionChanged(e);
        }

        /// <summary>
        /// For changes the collection cannot see, such as edits inside items, so bound views reread
        /// everything.
        /// </summary>
        public void NotifyReset()
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
