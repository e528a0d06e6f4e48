/*
 * Base for objects that tell an IWatcher, passing themselves, whenever a subclass calls
 * BecomeDirty.
 */
namespace ElbeRix.Flow.Client.Runtime.Watchable
{
	public abstract class WatchableBase
	{
		private readonly IWatcher watcher;

		public WatchableBase( IWatcher watcher )
		{
			this.watcher = watcher;
		}

		protected void BecomeDirty()
		{
			watcher.BecameDirty( this );
		}
	}
}
