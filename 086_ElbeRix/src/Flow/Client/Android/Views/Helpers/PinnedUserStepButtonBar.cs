/*
 * A bindable MvvmCross linear layout whose item clicks are routed through a
 * MvxClickableLinearLayoutAdapterViewClickedView to its ItemClick command. The command executes
 * only when it is bound and CanExecute returns true for the clicked item's DataContext.
 * OnItemLongClick is never assigned, so long clicks do nothing here.
 */
using Android.Content;
using Android.Util;
using ElbeRix.Flow.Client.MvvmCross.Helpers;
using System.Windows.Input;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
	public class PinnedUserStepButtonBar : Cirrious.MvvmCross.Binding.Droid.Views.MvxLinearLayout
	{
		public PinnedUserStepButtonBar(Context context, IAttributeSet attrs) : this(context, attrs, new MvxClickableLinearLayoutAdapterViewClickedView(context))
		{

		}		

		public PinnedUserStepButtonBar(Context context, IAttributeSet attrs, MvxClickableLinearLayoutAdapterViewClickedView adapter) : base(context, attrs, adapter)
		{
			// The wiring happens only if the adapter held by the base class is of the clickable
			// type.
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
