/*
 * Shows a single value that holds one of two types inside a ViewGroup; the static Create method
 * lets the type arguments be inferred. Insert clears the group and asks the binder for whichever
 * side the value holds for its layout id. It then inflates that layout with the activity's
 * inflater, lets the same binder fill it and adds it as the group's only child.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Shared {
	public static class ViewGroupEitherAdapter {
		public static ViewGroupEitherAdapter<TLeft,TRight> Create<TLeft, TRight>(IEither<TLeft, TRight> item, 
			IViewBinder<TLeft> leftBinder, IViewBinder<TRight> rightBinder, global::Android.App.Activity activity) =>
			new ViewGroupEitherAdapter<TLeft, TRight>(item, leftBinder, rightBinder, activity);
	}

	public class ViewGroupEitherAdapter<TLeft, TRight> {
		private IEither<TLeft, TRight> Item { get; }
		private IViewBinder<TLeft> LeftBinder { get; }
		private IViewBinder<TRight> RightBinder { get; }
		public global::Android.App.Activity Activity { get; }

		public ViewGroupEitherAdapter(IEither<TLeft, TRight> item,
			IViewBinder<TLeft> leftBinder, IViewBinder<TRight> rightBinder, global::Android.App.Activity activity) {
			Item = item;
			LeftBinder = leftBinder;
			RightBinder = rightBinder;
			Activity = activity;
		}

		public void Insert(global::Android.Views.ViewGroup viewGroup) {
			viewGroup.RemoveAllViews();
			var resourceId = Item.Match<int>(left => LeftBinder.GetResourceId(left), right => RightBinder.GetResourceId(right));
			var view = Activity.LayoutInflater.Inflate(resourceId, null);
			Item.Switch(left => LeftBinder.Bind(view, left), right => RightBinder.Bind(view, right));
			viewGroup.AddView(view);
		}
	}
}
