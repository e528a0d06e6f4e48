/*
 * Shows the header model's Prompt in uppercase with a fixed typeface, color, size and bottom
 * padding, and hides itself when no model is set.
 */
using Android.Content;
using Android.Widget;
using Android.Util;
using Android.Runtime;
using Android.Graphics;
using Android.Views;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Android.Extensions;
using ElbeRix.Flow.Client.Android.Views.Execution.Controls;
using ElbeRix.Flow.Client.Core.Contracts;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
	class HeaderView : TextView, IExecutionControl
	{
		/// <summary>
		/// Static, so the typeface is loaded from the assets once and shared by every HeaderView
		/// created later.
		/// </summary>
		private static Typeface typeface;
		private HeaderViewModel model;
		public HeaderView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if (typeface == null)
			{
				typeface = Views.Helpers.TypefaceRepository.OswaldTypeface (Resources.Assets);
			}
			SetTypeface (typeface, TypefaceStyle.Normal);
            SetTextColor(Color.ParseColor("#FF4A83B2"));
			SetTextSize(ComplexUnitType.Sp, 22);
            SetPadding(0, 0, 0, 8);
		}

		public HeaderViewModel Model
		{
			get { return model; }
			set 
			{
				model = value;
				if (model != null)
				{
                    Text = model.Prompt.ToUpper();
				}
				// A null model sets Gone, so the view takes no layout space; the earlier text is
				// kept but not shown.
				Visibility = model != null ? ViewStates.Visible : ViewStates.Gone;
			}
		}

        public bool SayHello()
        {
            return false;
        }
    }
}
