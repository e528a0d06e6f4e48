/*
 * Makes every item view this adapter hands out report taps and long presses back to the adapter.
 * The adapter then passes the tapped item's bound data context to whichever delegate a caller has
 * assigned. GetView registers the adapter as both listeners, and OnClick and OnLongClick read the
 * data context from the view.
 */
using Android.Content;
using Android.Views;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding.Droid.Views;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    public class MvxClickableLinearLayoutAdapter : MvxAdapterWithChangedEvent, View.IOnClickListener, View.IOnLongClickListener
    {
        public ItemClickDelegate OnItemClick;
        public ItemLongClickDelegate OnItemLongClick;

        public MvxClickableLinearLayoutAdapter(Context context)
            : base(context)
        {
        }

        public void OnClick(View view)
        {
            // Views that do not carry an MvvmCross data context, or a missing delegate, make the
            // tap a silent no-op.
            var dataContextOwner = view as IMvxDataConsumer;
            if (dataContextOwner != null && OnItemClick != null)
                OnItemClick.Invoke(dataContextOwner.DataContext);
        }

        public bool OnLongClick(View view)
        {
            var dataContextOwner = view as IMvxDataConsumer;
            if (dataContextOwner != null && OnItemLongClick != null)
                OnItemLongClick.Invoke(dataContextOwner.DataContext);
			// Returning true consumes the long press in every case, so Android does not follow it
			// with an ordinary click.
			return true;
        }

        protected override View GetView(int position, View convertView, ViewGroup parent, int templateId)
        {
            var view = base.GetView(position, convertView, parent, templateId);
            // Listeners are set on every call, including recycled convertViews, so reused rows
            // keep routing to this adapter.
            view.SetOnClickListener(this);
            view.SetOnLongClickListener(this);
            return view;
        }

        public delegate void ItemClickDelegate(object item);
        public delegate void ItemLongClickDelegate(object item);
    }
}
