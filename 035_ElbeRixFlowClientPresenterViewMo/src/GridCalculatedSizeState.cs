/*
 * Holds one optional integer that starts absent; Set makes it present with the given value, and
 * Get returns the current state.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class GridCalculatedSizeState
    {
        private IMaybe<int> _size = Actually.No<int>();

        public void Set(int size)
        {
            _size = size.ToSome();
        }

        public IMaybe<int> Get()
        {
            return _size;
        }
    }
}
