/*
 * Helpers for filling and toggling ViewGroup contents: adapter overloads that hand the group to
 * the adapter's Insert, repeated inflation of one layout, and recursive enabling of descendants.
 */
namespace ElbeRix.Flow.Client.Android.MVP.Shared {
	public static class ViewGroupExtensions {
		public static void TakeContentsFrom<T>(this global::Android.Views.ViewGroup viewGroup, ViewGroupAdapter<T> adapter) {
			adapter.Insert(viewGroup);
		}

		public static void TakeContentsFrom<TLeft, TRight>(this global::Android.Views.ViewGroup viewGroup, ViewGroupEitherAdapter<TLeft, TRight> adapter) {
			adapter.Insert(viewGroup);
		}

		public static void InflateChildren(this global::Android.Views.ViewGroup viewGroup, int resourceId, int count = 1) {
			var inflater = global::Android.Views.LayoutInflater.From(viewGroup.Context);
			if (count < 0)
				return;

			// Inflating with the group as root attaches each copy after any existing children; a
			// count of zero adds nothing.
			for(var i = 0; i < count; i++)
				inflater.Inflate(resourceId, viewGroup);
		}

		public static void SetChildrenEnabled(this global::Android.Views.ViewGroup group, bool enabled) {
			for (var i = 0; i < group.ChildCount; i++) {
				using (var child = group.GetChildAt(i)) {
					// Nested groups are recursed into but are not toggled themselves; only leaf
					// views get Enabled set.
					if (child is global::Android.Views.ViewGroup childAsGroup)
						SetChildrenEnabled(childAsGroup, enabled);
					else
						child.Enabled = enabled;
				}
			}
		}
	}
}
