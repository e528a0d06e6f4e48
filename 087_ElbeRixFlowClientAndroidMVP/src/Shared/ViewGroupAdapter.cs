/*
 * Base for filling a ViewGroup with one child view per item; subclasses choose a layout for each
 * item and bind data into the view. Insert rebinds the existing children in place when rebinding
 * is allowed and the child count matches the item count. Otherwise it clears the group and
 * inflates, binds and adds a fresh view for each item in collection order.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Shared {
	public abstract class ViewGroupAdapter<T> : IIndexedViewBinder<T> {
		private IReadOnlyCollection<T> Items { get; }
		private LayoutInflater LayoutInflater { get; }

		protected ViewGroupAdapter(IReadOnlyCollection<T> items, LayoutInflater inflater) {
			Items = items;
			LayoutInflater = inflater;
		}

		public abstract void Bind(View view, T item, int index);

		public virtual bool AllowRebind => false;

		public abstract int GetResourceId(T item, int index);

		public void Insert(ViewGroup viewGroup) {
			// Rebinding assumes child i already has the layout that item i needs; layout ids are
			// not checked on this path.
			if (AllowRebind && Items.Count == viewGroup.ChildCount) {
				foreach (var indexedItem in Items.Select((x, i) => new {Value = x, Index = i}))
					Bind(viewGroup.GetChildAt(indexedItem.Index), indexedItem.Value, indexedItem.Index);
			} else {
				viewGroup.RemoveAllViews();
				foreach (var indexedItem in Items.Select((x, i) => new {Value = x, Index = i})) {
					var resourceId = GetResourceId(indexedItem.Value, indexedItem.Index);
					var view = LayoutInflater.Inflate(resourceId, null);
					Bind(view, indexedItem.Value, indexedItem.Index);
					viewGroup.AddView(view);
				}
			}
		}
	}
}
