using System.Collections.Generic;
using System.Linq;
using Android.Views;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    /// <summary>
    /// Fills a ViewGroup with one inflated view per item. The layout is chosen per item and index.
    /// </summary>
    public abstract class ViewGroupAdapter<T> : IIndexedViewBinder<T>
    {
        protected ViewGroupAdapter(IReadOnlyCollection<T> items, LayoutInflater inflater)
        {
            Items = items;
            LayoutInflater = inflater;
        }

        private IReadOnlyCollection<T> Items { get; }

        private LayoutInflater LayoutInflater { get; }

        /// <summary>
        ///     Determines whether the adapter should keep the Views instead of emptying and recreating them when update is
        ///     called.
        /// </summary>
        /// <remarks>
        ///     Consider implementing it somewhere around 100 items, especially when New() is time consuming
        /// </remarks>
        public virtual bool AllowRebind => false;

        public void Insert(ViewGroup viewGroup)
        {
            // Views are reused only when rebinding is allowed and the child count matches exactly.
            // Any difference in size rebuilds every child.
            if (AllowRebind && Items.Count == viewGroup.ChildCount)
            {
                // Child i receives item i, so the child order must match the collection's
                // enumeration order.
                foreach (var (x, i) in Items.Select((x, i) => (x, i)))
                    Bind(viewGroup.GetChildAt(i), x, i);
            }
            else
            {
                viewGroup.RemoveAllViews();
                foreach (var (x, i) in Items.Select((x, i) => (x, i)))
                {
                    var resourceId = GetResourceId(x, i);
                    // Inflated without a parent; AddView gives the view the group's default layout
                    // params.
                    var view = LayoutInflater.Inflate(resourceId, null);
                    Bind(view, x, i);

                    viewGroup.AddView(view);
                }
            }
        }

        public abstract void Bind(View view, T item, int index);

        public abstract int GetResourceId(T item, int index);
    }
}
