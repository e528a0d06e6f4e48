namespace ElbeRix.Flow.Connector.Pooling
{
    /// <summary>
    /// The process-wide pool of one kind of connection: a free item under the key is handed out again,
    /// else a new one is made; broken items and free ones unused for too long are dropped.
    /// </summary>
    public static class Pool<T>
    {
        private static readonly List<IPoolItem<T>> items = new();

        public static IPoolItem<T> GetPoolItem(string key, Func<IPoolItem<T>> newItemFunc)
        {
            lock (items)
            {
                items.RemoveAll(item => item.IsBroken || (!item.IsInUse && item.IsTooOld));
                var found = items.FirstOrDefault(item => item.Key == key && !item.IsInUse);
                if (found == null)
                    items.Add(found = newItemFunc());
                found.IsInUse = true;
                found.LastUsageTime = DateTime.Now;
                return found;
            }
        }
    }
}
