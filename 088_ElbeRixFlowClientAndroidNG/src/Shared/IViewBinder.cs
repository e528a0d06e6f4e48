/*
 * Binds an item to a view and names the layout resource used for that item; it is contravariant in
 * T.
 */
using Android.Views;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public interface IViewBinder<in T>
    {
        void Bind(View view, T item);

        int GetResourceId(T item);
    }
}
