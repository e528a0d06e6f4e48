/*
 * A PercentFrameLayout that fills itself with item views from an MvvmCross adapter, so ItemsSource
 * and ItemTemplateId can be bound in XML. The template id is read from the layout attributes at
 * construction. The adapter's DataSetChanged is forwarded to UpdateDataSetFromChange. Child views
 * removed from the layout have their bindings cleared, and Dispose unhooks both handlers.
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
	/// <summary>
	/// The registered Java name lets layout XML and the Android runtime refer to this class.
	/// </summary>
	[Register("elberix.flow.client.android.views.helpers.MvxPercentFrameLayout")]
	public class MvxPercentFrameLayout : PercentFrameLayout, IMvxWithChangeAdapter
	{
		private IMvxAdapterWithChangedEvent _adapter;

		public MvxPercentFrameLayout(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapterWithChangedEvent(context))
		{
		}	

		/// <summary>
		/// The template id is applied only when an adapter is given. ItemsSource and ItemTemplateId
		/// access Adapter without a check, so they need a non-null adapter.
		/// </summary>
		public MvxPercentFrameLayout(Context context, IAttributeSet attrs, IMvxAdapterWithChangedEvent adapter) : base(context, attrs)
		{
			var simpleTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);

			if (adapter != null)
			{
				Adapter = adapter;
				Adapter.ItemTemplateId = simpleTemplateId;
			}

			ChildViewRemoved += OnChildViewRemoved;
		}    

        /// <summary>
        /// This runtime constructor wraps an existing Java object and does not set up an adapter or
        /// the ChildViewRemoved handler.
        /// </summary>
        protected MvxPercentFrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
			

		public void AdapterOnDataSetChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
		{
			this.UpdateDataSetFromChange(sender, eventArgs);
		}

		private void OnChildViewRemoved(object sender, ChildViewRemovedEventArgs childViewRemovedEventArgs)
		{
			var contextOwner = childViewRemovedEventArgs.Child as IMvxBindingContextOwner;
			if (contextOwner !=  null)
			{
				contextOwner.ClearAllBindings();
			}
		}

		public IMvxAdapterWithChangedEvent Adapter
		{
			get { return _adapter; }
			protected set
			{
				// Assigning the same instance does nothing. When one adapter replaces another, the
				// old one is unsubscribed before the new one subscribes, and the new one inherits
				// the old ItemsSource and template id, so the bound items carry over.
				var existing = _adapter;
				if (existing == value)
					return;

				if (existing != null)
				{
					existing.DataSetChanged -= AdapterOnDataSetChanged;

					if (value != null)
					{
						value.ItemsSource = existing.ItemsSource;
						value.ItemTemplateId = existing.ItemTemplateId;
					}
				}

				_adapter = value;
				if (_adapter != null)
				{
					_adapter.DataSetChanged += AdapterOnDataSetChanged;
				}

				if (_adapter == null)
				{
					// Null is still accepted; it only logs a warning.
					MvxBindingTrace.Warning("Setting Adapter to null is not recommended - you amy lose ItemsSource binding when doing this");
				}
			}
		}

		[MvxSetToNullAfterBinding]
		public IEnumerable ItemsSource
		{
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
				// Handlers are detached only on explicit disposal, when disposing is true, and not
				// when called from the finalizer.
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
