/*
 * A bindable MvvmCross linear layout that runs its bound ItemClick command when an item is
 * clicked. By default it uses a MvxClickableLinearLayoutAdapterViewClickedView and routes that
 * adapter's OnItemClick to OnItemClick. The command runs only if it is set and CanExecute accepts
 * the item. Only the click delegate is assigned, so long clicks reach no command here.
 */
using Android.Content;
using Android.Util;
using ElbeRix.Flow.Client.MvvmCross.Helpers;
using System.Windows.Input;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
	public class PinnedButtonLayout : Cirrious.MvvmCross.Binding.Droid.Views.MvxLinearLayout
	{
		public PinnedButtonLayout(Context context, IAttributeSet attrs) : this(context, attrs, new MvxClickableLinearLayoutAdapterViewClickedView(context))
		{

		}		

		public PinnedButtonLayout(Context context, IAttributeSet attrs, MvxClickableLinearLayoutAdapterViewClickedView adapter) : base(context, attrs, adapter)
		{
			// Adapter is read back from the base class. Only an adapter of the clickable type gets
			// wired, so any other adapter leaves clicks unhandled.
			var clickedViewAdapter = Adapter as MvxClickableLinearLayoutAdapterViewClickedView;
			if (clickedViewAdapter != null)
			{
				clickedViewAdapter.OnItemClick = OnItemClick;
			}
		}

		public ICommand ItemClick { get; set; }
		public void OnItemClick(object item)
		{
			if (ItemClick != null && ItemClick.CanExecute(item))
			{
				ItemClick.Execute(item);
			}
		}		
	}
}
