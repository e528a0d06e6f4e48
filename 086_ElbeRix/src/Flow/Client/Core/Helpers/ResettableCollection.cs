using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Specialized;

namespace ElbeRix.Flow.Client.Core.Helpers
{
  /// <summary>
  /// ObservableCollection that can add many items while raising only one change notification.
  /// </summary>
  public class ResettableCollection<T> : ObservableCollection<T>
  {
    public ResettableCollection()
      : base()
    {
    }

    public ResettableCollection(IEnumerable<T> collection)
      : base(collection)
    {
    }

    public ResettableCollection(List<T> list)
      : base(list)
    {
    }

    public void AddRange(IEnumerable<T> range)
    {
      AddRange(range, false);
    }

    /// <summary>
    /// Writes straight into Items so that no per-item events fire, then reports the whole batch
    /// once.
    /// </summary>
    private void AddRange(IEnumerable<T> range, bool doReset)
    {
      int firstIndex = Items.Count;
      int count = 0;

      // Takes a snapshot so the range is enumerated once and can be passed as the changed-items
      // list.
      List<T> list = range.ToList();
      foreach (T item in list)
      {
        Items.Add(item);
        ++count;
      }

      // An empty range raises no events, except during Reset.
      if (count > 0 || doReset)
      {
        OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Count"));
        OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Item[]"));

        // With one item, an Add event carries that item and its index, except during Reset.
        if (count == 1 && !doReset)
        {
          OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, this.Last(), firstIndex));
        }
        else if (doReset)
        {
          // After a Clear the earlier items are gone, so a Reset tells listeners to reload
          // everything.
          OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        else
        {
          OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, list, firstIndex));
        }
      }
    }

    public void Reset(IEnumerable<T> range)
    {
      // Clearing Items raises no event; the Reset from AddRange covers it, even when the range
      // is empty.
      Items.Clear();
      AddRange(range, true);
    }
  }
}
