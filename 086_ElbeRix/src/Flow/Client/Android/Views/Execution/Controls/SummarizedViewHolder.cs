/*
 * Pairs a view with the width it measures to under the given width and height specs, measured once
 * when the holder is constructed.
 */
using Android.Views;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
	class SummarizedViewHolder
	{
		public SummarizedViewHolder(View view, int widthMeasureSpec, int heightMeasureSpec)
		{
			View = view;
			view.Measure(widthMeasureSpec, heightMeasureSpec);
			Width = view.MeasuredWidth;
		}

		public View View { get; private set; }

		public int Width { get; private set; }
	}
}
