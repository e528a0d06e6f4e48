/*
 * Builds a percent-based relative layout whose children come from a bindable item source through
 * an MvvmCross adapter, so ItemsSource and ItemTemplateId can be bound like a list. The
 * constructor reads the item template from the layout attributes and installs the adapter. The
 * Adapter setter moves the DataSetChanged subscription and carries the source and template over to
 * a replacement adapter. Each collection change goes through UpdateDataSetFromChange. Dispose
 * detaches both handlers.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using Android.Content;
using Android.Runtime;
using Android.Support.Percent;
using Android.Util;
using Android.Views;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.Attributes;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    [Register("elberix.flow.client.android.views.helpers.MvxPercentRelativeLayout")]
    public class MvxPercentRelativeLayout : PercentRelativeLayout, IMvxWithChangeAdapter
    {
        private IMvxAdapterWithChangedEvent _adapter;

        /// <summary>
        /// This is the XML inflation path; it gives the layout a fresh default adapter for the same
        /// context.
        /// </summary>
        public MvxPercentRelativeLayout(Context context, IAttributeSet attrs)
            : this(context, attrs, new MvxAdapterWithChangedEvent(context))
        {
        }

        public MvxPercentRelativeLayout(Context context, IAttributeSet attrs, IMvxAdapterWithChangedEvent adapter)
            : base(context, attrs)
        {
            int templateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
            if (adapter != null)
            {
                Adapter = adapter;
                // The template id from the attributes overrides whatever the supplied adapter held
                // before.
                Adapter.ItemTemplateId = templateId;
            }
            // Removed child views have their bindings cleared, so rows dropped by a data change
            // stop listening to their items.
            ChildViewRemoved += OnChildViewRemoved;
        }

        /// <summary>
        /// This path sets no adapter and does not hook ChildViewRemoved, so ItemsSource and
        /// ItemTemplateId throw NullReferenceException until an adapter is assigned.
        /// </summary>
        protected MvxPercentRelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public void AdapterOnDataSetChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            this.UpdateDataSetFromChange(sender, eventArgs);
        }

        private void OnChildViewRemoved(object sender, ViewGroup.ChildViewRemovedEventArgs childViewRemovedEventArgs)
        {
            var bindingContextOwner = childViewRemovedEventArgs.Child as IMvxBindingContextOwner;
            bindingContextOwner?.ClearAllBindings();
        }

        public IMvxAdapterWithChangedEvent Adapter
        {
            get { return _adapter; }
            protected set
            {
                var oldAdapter = _adapter;
                // Reassigning the same adapter returns early; otherwise it would be unsubscribed
                // and subscribed again.
                if (oldAdapter == value)
                    return;

                if (oldAdapter != null)
                {
                    oldAdapter.DataSetChanged -= AdapterOnDataSetChanged;

                    if (value != null)
                    {
                        // Copying the source and template keeps the current items and their layout
                        // when the adapter is swapped, instead of resetting the bound list.
                        value.ItemsSource = oldAdapter.ItemsSource;
                        value.ItemTemplateId = oldAdapter.ItemTemplateId;
                    }
                }

                _adapter = value;

                if (_adapter != null)
                {
                    _adapter.DataSetChanged += AdapterOnDataSetChanged;
                }

                if (_adapter == null)
                {
                    MvxBindingTrace.Warning("Setting Adapter to null is not recommended - you amy lose ItemsSource binding when doing this");
                }
            }
        }

        /// <summary>
        /// The MvvmCross attribute asks the binding layer to set this property back to null when
        /// its bindings are cleared.
        /// </summary>
        [MvxSetToNullAfterBinding]
        public IEnumerable ItemsSource
        {
            // Both properties forward to Adapter, so they throw NullReferenceException while
            // Adapter is null.
            get { return Adapter.ItemsSource; }
            set { Adapter.ItemsSource = value; }
        }

        public int ItemTemplateId
        {
            get { return Adapter.ItemTemplateId; }
            set { Adapter.ItemTemplateId = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ChildViewRemoved -= OnChildViewRemoved;
                if (_adapter != null)
                {
                    _adapter.DataSetChanged -= AdapterOnDataSetChanged;
                }
            }
            base.Dispose(disposing);
        }
    }
}
