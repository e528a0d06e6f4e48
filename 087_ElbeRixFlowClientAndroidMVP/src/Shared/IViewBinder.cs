/*
 * Binds an item to a view and picks the resource id for it.
 */
using Android.Views;

namespace ElbeRix.Flow.Client.Android.MVP.Shared
{
    public interface IViewBinder<in T>
    {
        void Bind(View view, T item);

        int GetResourceId(T item);
    }
}
