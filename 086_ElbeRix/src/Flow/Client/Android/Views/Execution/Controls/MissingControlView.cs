/*
 * Placeholder text view, red at 22dip, whose text names the view model type that had no matching
 * control, or reports that the type was null.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
	public class MissingControlView : TextView
	{
		private ControlViewModelBase viewModel;

		public MissingControlView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			SetTextSize(ComplexUnitType.Dip, 22);
			SetTextColor(Color.Red);
		}

		public ControlViewModelBase ViewModel
		{
			get
			{
				return viewModel;
			}

			set
			{
				// The message uses the runtime type name of the view model, not its declared
				// ControlViewModelBase type.
				viewModel = value;
			    if (viewModel != null)
			    {
			        Text = "Missing control for type: " + viewModel.GetType().Name + " Please contact your system administrator";
			    }
			    else
			    {
			        Text = "The control type to inflate is null, please contact your system administrator.";
			    }
			}
		}
	}
}
