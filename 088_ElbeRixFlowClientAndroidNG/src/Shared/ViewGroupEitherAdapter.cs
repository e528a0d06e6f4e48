/*
 * Fills a view group with a single child built from an either value: the binder for the occupied
 * side supplies the layout resource and then binds the inflated view. The static Create only lets
 * the type arguments be inferred.
 */
using System.Diagnostics.CodeAnalysis;
using Android.App;
using Android.Views;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    [SuppressMessage("ReSharper", "TypeParameterCanBeVariant")]
    public static class ViewGroupEitherAdapter
    {
        public static ViewGroupEitherAdapter<TLeft, TRight> Create<TLeft, TRight>(IEither<TLeft, TRight> item,
            IViewBinder<TLeft> leftBinder, IViewBinder<TRight> rightBinder, Activity activity)
        {
            return new ViewGroupEitherAdapter<TLeft, TRight>(item, leftBinder, rightBinder, activity);
        }
    }

    [SuppressMessage("ReSharper", "TypeParameterCanBeVariant")]
    public class ViewGroupEitherAdapter<TLeft, TRight>
    {
        public ViewGroupEitherAdapter(IEither<TLeft, TRight> item, IViewBinder<TLeft> leftBinder,
            IViewBinder<TRight> rightBinder, Activity activity)
        {
            Item = item;
            LeftBinder = leftBinder;
            RightBinder = rightBinder;
            Activity = activity;
        }

        private IEither<TLeft, TRight> Item { get; }

        private IViewBinder<TLeft> LeftBinder { get; }

        private IViewBinder<TRight> RightBinder { get; }

        public Activity Activity { get; }

        public void Insert(ViewGroup viewGroup)
        {
            // Existing children are removed first, so each Insert leaves exactly one child.
            viewGroup.RemoveAllViews();

            // Only the binder for the occupied side is asked, both for the resource id and for
            // binding.
            var resourceId = Item.Match(
                left => LeftBinder.GetResourceId(left),
                right => RightBinder.GetResourceId(right));
            // Inflated without a parent, then bound before being added to the group.
            var view = Activity.LayoutInflater.Inflate(resourceId, null);

            Item.Switch(
                left => LeftBinder.Bind(view, left),
                right => RightBinder.Bind(view, right));

            viewGroup.AddView(view);
        }
    }
}
