/*
 * A view binder that also receives the item's position in both methods; it is contravariant in T.
 */
using Android.Views;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public interface IIndexedViewBinder<in T>
    {
        void Bind(View view, T item, int index);

        int GetResourceId(T item, int index);
    }
}
