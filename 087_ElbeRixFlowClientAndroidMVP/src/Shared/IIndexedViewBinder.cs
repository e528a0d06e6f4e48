/*
 * Binds an item and its index to a view and picks its resource id.
 */
using Android.Views;

namespace ElbeRix.Flow.Client.Android.MVP.Shared
{
    public interface IIndexedViewBinder<in T>
    {
        void Bind(View view, T item, int index);

        int GetResourceId(T item, int index);
    }
}
