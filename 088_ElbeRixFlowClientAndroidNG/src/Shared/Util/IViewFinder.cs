/*
 * Looks up a view by its integer id and returns it typed as the requested View subclass.
 */
using Android.Views;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Shared.Util
{
    public interface IViewFinder
    {
        TView GetView<TView>(int id) where TView : View;
    }
}
