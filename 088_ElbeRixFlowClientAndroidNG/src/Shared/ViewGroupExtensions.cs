using Android.Views;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public static class ViewGroupExtensions
    {
        /// <summary>
        /// Both overloads let the group pull content from an adapter, which handles clearing and
        /// refilling.
        /// </summary>
        public static void TakeContentsFrom<T>(this ViewGroup viewGroup, ViewGroupAdapter<T> adapter)
        {
            adapter.Insert(viewGroup);
        }

        public static void TakeContentsFrom<TLeft, TRight>(this ViewGroup viewGroup,
            ViewGroupEitherAdapter<TLeft, TRight> adapter)
        {
            adapter.Insert(viewGroup);
        }

        /// <summary>
        ///     Inflates a number of children into the viewgroup and adds the inflated view as child.
        /// </summary>
        /// <param name="viewGroup">The view group to append children to.</param>
        /// <param name="resourceId">The resource id of the layout to inflate.</param>
        /// <param name="count">The number of times to inflate the layout</param>
        public static void InflateChildren(this ViewGroup viewGroup, int resourceId, int count = 1)
        {
            // With a root and no attach flag, each inflated layout is attached to viewGroup
            // straight away.
            var layoutInflater = LayoutInflater.From(viewGroup.Context);
            // A negative count adds nothing, the same as zero.
            if (count < 0)
                return;
            for (var i = 0; i < count; i++)
                layoutInflater.Inflate(resourceId, viewGroup);
        }

        /// <summary>
        /// Recurses into nested groups and sets Enabled only on leaf views; the groups themselves
        /// keep their own state.
        /// </summary>
        public static void SetChildrenEnabled(this ViewGroup group, bool enabled)
        {
            for (var i = 0; i < group.ChildCount; i++)
            {
                // Disposes only the managed wrapper for each child; the native view stays in the
                // hierarchy.
                using var childAt = group.GetChildAt(i);
                if (childAt is ViewGroup child)
                    SetChildrenEnabled(child, enabled);
                else
                    childAt.Enabled = enabled;
            }
        }
    }
}
