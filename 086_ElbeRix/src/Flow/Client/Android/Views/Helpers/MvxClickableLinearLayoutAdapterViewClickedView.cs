/*
 * An MvvmCross item adapter that registers itself as the click and long-click listener on every
 * item view it returns. It reports those events through two public delegate fields, each passed
 * the clicked view's DataContext. A view that is not an IMvxDataConsumer, or a delegate left
 * unset, produces no callback.
 */
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.MvvmCross.Helpers;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AdapterView = Android.Widget.AdapterView;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.Droid.Views;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
	public class MvxClickableLinearLayoutAdapterViewClickedView : MvxAdapterWithChangedEvent, View.IOnClickListener, View.IOnLongClickListener
	{
		public delegate void ItemClickDelegate(object item);
		public ItemClickDelegate OnItemClick;

		public delegate void ItemLongClickDelegate(object item);
		public ItemLongClickDelegate OnItemLongClick;

		public MvxClickableLinearLayoutAdapterViewClickedView(Context context) : base(context)
		{

		}

		public void OnClick(View view)
		{
			// Every click stores the view in FlowApplication.LastClickedPinnedView, even when no
			// callback follows.
			FlowApplication.LastClickedPinnedView = view;

			IMvxDataConsumer phone = view as IMvxDataConsumer;
			if (phone != null && OnItemClick != null)
			{
				OnItemClick((phone).DataContext);
			}
		}

		public bool OnLongClick(View view)
		{
			IMvxDataConsumer phone = view as IMvxDataConsumer;
			if (phone != null && OnItemLongClick != null)
			{
				OnItemLongClick((phone).DataContext);
			}

			// Returning true marks the long click as consumed, so Android does not also fire a
			// normal click for it.
			return true;
		}

		protected override View GetView(int position, View convertView, ViewGroup parent, int templateId)
		{
			View view = base.GetView(position, convertView, parent, templateId);
			// Listeners are set on every call, including for recycled convertView instances, so
			// reused views keep reporting to this adapter.
			view.SetOnClickListener(this);
			view.SetOnLongClickListener(this);

			return view;
		}
	}
}
