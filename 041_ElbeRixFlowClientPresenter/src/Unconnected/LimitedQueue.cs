/*
 * List-backed queue capped at a fixed size. Push appends and drops the oldest item once the cap is
 * exceeded, and enumeration runs from oldest to newest.
 */
namespace ElbeRix.Flow.Client.Presenter.Unconnected
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;

  public class LimitedQueue<T> : IEnumerable<T>
  {
    private readonly int _maxSize;
    private readonly List<T> _items;

    public LimitedQueue(IEnumerable<T> items, int maxSize)
    {
      if ( maxSize < 1 )
        throw new ArgumentException("The max size cannot be less than one.");

      // Extra initial items are cut from the end, keeping the first ones. For example, 5 items
      // with maxSize 3 keep items 0, 1 and 2.
      this._items = items.Take(maxSize).ToList();
      this._maxSize = maxSize;
    }

    public void Push(T item)
    {
      this._items.Add(item);

      if ( this._items.Count > this._maxSize )
        this._items.RemoveAt(0);
    }

    public void RemoveAll(Func<T, bool> predicate)
    {
      this._items.RemoveAll(item => predicate(item));
    }

    public IEnumerator<T> GetEnumerator()
    {
      return this._items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this._items.GetEnumerator();
    }
  }
}
