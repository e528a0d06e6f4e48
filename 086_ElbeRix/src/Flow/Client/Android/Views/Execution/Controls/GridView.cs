/*
 * Shows an icon beside a bold text view in a horizontal layout; the model setter stores the
 * GridViewModel and shows the control only when it is non-null.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.OS;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    internal class GridView : LinearLayout, IExecutionControl
    {
        private readonly TextView largeTextView;
        private GridViewModel model;

        public GridView(Context context, IAttributeSet attrs):base(context, attrs)
        {
            this.Orientation = Orientation.Horizontal;

            largeTextView = new TextView(context);
            largeTextView.SetTextColor(Color.Black);
            largeTextView.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Normal);

            var imageView = new ImageView(Context);
            imageView.SetImageResource(Resource.Drawable.ElbeRix_Text);
            // The right padding of 20 px keeps the icon apart from the text that follows it.
            imageView.SetPadding(0, 0, 20, 0);
            AddView(imageView);
            AddView(largeTextView);
        }

        public GridViewModel Model
        {
            get { return model; }
            set
            {
                model = value;
                Visibility = model != null ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// IExecutionControl member; this control always answers false.
        /// </summary>
        public bool SayHello()
        {
            return false;
        }
    }
}
