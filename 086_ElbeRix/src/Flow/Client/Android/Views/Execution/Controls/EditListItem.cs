/*
 * A list-row layout that takes its Row from the MvvmCross binding context and turns confirmed
 * single taps into OnItemClicked on the nearest EditListView ancestor. SimpleListener is the
 * GestureDetector listener that relays each confirmed tap back to the item through
 * ISimpleListener.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    public class EditListItem : LinearLayout, ISimpleListener
	{
        readonly GestureDetector gestureDetector;
        public EditListViewModel.Row Row { get; private set; }

        protected EditListItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public EditListItem(Context context) : base(context)
		{
		}

		public EditListItem(Context context, IAttributeSet attrs) : base(context, attrs)
		{
            // The row is read from the binding context that is current while this view is inflated
            // from layout attributes. The detector reports taps back to this item.
            var listener = new SimpleListener(this);
            gestureDetector = new GestureDetector(context, listener);

            var bindingContext = MvxAndroidBindingContextHelpers.Current();
            Row = (EditListViewModel.Row)bindingContext.DataContext;
        }

		public EditListItem(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

        public override bool OnTouchEvent(MotionEvent e)
        {
            // Events reach the detector only while the item is Clickable. The base handler gets
            // every event either way.
            if (Clickable)
            {
                gestureDetector.OnTouchEvent(e);
            }

            return base.OnTouchEvent(e);
        }        

        public void OnTapConfirmedCallback()
        {
            var parent = Parent as View;
            // Walks up the parent chain until it finds an EditListView or reaches the top. With no
            // such ancestor, the tap does nothing.
            while (parent != null)
            {
                if (parent is EditListView)
                {
                    break;
                }

                parent = parent.Parent as View;
            }

            if (parent != null && parent is EditListView)
            {
                (parent as EditListView).OnItemClicked(this);
            }
        }
	}

    public class SimpleListener : GestureDetector.SimpleOnGestureListener
    {
        private readonly ISimpleListener simpleListener;

        public SimpleListener(ISimpleListener simpleListener)
        {
            this.simpleListener = simpleListener;
        }

        public override bool OnSingleTapConfirmed(MotionEvent e)
        {
            // The detector raises this only after it has ruled out a double tap.
            simpleListener.OnTapConfirmedCallback();
            return base.OnSingleTapConfirmed(e);
        }
    }
}
