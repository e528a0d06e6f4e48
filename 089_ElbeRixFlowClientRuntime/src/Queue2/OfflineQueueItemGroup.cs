/*
 * A group of offline queue items for one process, with a display title and icon. The item list is
 * copied on construction and never changed afterwards. WithItems and Choose return new groups that
 * keep the other values and share the same date delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Runtime.Queue2
{
  public class OfflineQueueItemGroup
  {
    private readonly Func<DateTime> _getLastModifiedDate;

    public OfflineQueueItemGroup(
      string id,
      Guid processId,
      string title,
      string icon,
      IEnumerable<OfflineQueueItem> items,
      Func<DateTime> getLastModifiedDate)
    {
      Id = id;
      ProcessId = processId;
      Title = title;
      Icon = icon;
      Items = items.ToList();
      _getLastModifiedDate = getLastModifiedDate;
    }

    public OfflineQueueItemGroup WithItems(IEnumerable<OfflineQueueItem> newItems)
    {
      return new OfflineQueueItemGroup(Id, ProcessId, Title, Icon, newItems, _getLastModifiedDate);
    }

    public OfflineQueueItemGroup Choose(Func<OfflineQueueItem, IMaybe<OfflineQueueItem>> chooser)
    {
      return WithItems(Items.Choose(chooser));
    }

    public string Id { get; }
    public Guid ProcessId { get; }
    public string Title { get; }
    public string Icon { get; }
    public IReadOnlyList<OfflineQueueItem> Items { get; }

    /// <summary>
    /// Returns the first item whose Id equals id by string ==, or none.
    /// </summary>
    public IMaybe<OfflineQueueItem> GetItem(string id)
    {
      return Items.FirstOrNone(i => i.Id == id);
    }

    /// <summary>
    /// The delegate is called on every read, so two reads can return different dates.
    /// </summary>
    public DateTime LastModifiedDate => _getLastModifiedDate();
  }
}
