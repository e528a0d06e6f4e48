/*
 * Callback that receives a WatchableBase when it becomes dirty.
 */
namespace ElbeRix.Framework.Watchable {
	public interface IWatcher {
		void BecameDirty(WatchableBase watchable);
	}
}
