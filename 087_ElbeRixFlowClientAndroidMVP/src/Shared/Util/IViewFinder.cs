/*
 * Looks up a view by id and returns it as the requested view type.
 */
using Android.Views;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Util
{
    public interface IViewFinder
    {
        TView View<TView>(int id) where TView : View;
    }
}
