/*
 * Forwards each live log item to LogItemAdded subscribers in ItemAddedEventArgs; nothing is
 * stored.
 */
using System;
using Elberix.Connector.Service.Core.Areas.Logging.Model;

namespace Elberix.Connector.Service.Core.Areas.Logging;

public class LiveLogger : ILiveLogger
{
    public event EventHandler<ItemAddedEventArgs>? LogItemAdded;
    
    public void AddLog(LiveLoggingItem item)
    {
        // The sender is null, and the item is dropped when no one subscribes.
        LogItemAdded?.Invoke(null, new ItemAddedEventArgs { Item = item });
    }
}

public class ItemAddedEventArgs : EventArgs
{
    public LiveLoggingItem? Item { get; set; }
}
