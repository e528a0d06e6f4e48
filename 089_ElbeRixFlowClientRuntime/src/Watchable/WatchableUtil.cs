/*
 * Extension that wraps a sequence in a WatchableList reporting to the given watcher.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Runtime.Watchable
{
	public static class WatchableUtil
	{
		public static WatchableList<T> ToWatchableList<T>( this IEnumerable<T> seq, IWatcher watcher )
		{
			return new WatchableList<T>( seq, watcher );
		}
	}
}
