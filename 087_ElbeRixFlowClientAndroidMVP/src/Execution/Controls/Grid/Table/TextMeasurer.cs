/*
 * Measures text on one reused, detached TextView so the grid table layout can size its columns and
 * rows. MeasureWidth gives the natural width of the text on a single line. MeasureHeight gives the
 * height at a fixed width, with optional wrapping. Each call overwrites the view's text, line
 * limit and layout params, so calls must not overlap, and Dispose ends all use.
 */
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Grid.Table
{
    internal class TextMeasurer : ITextMeasurer
    {
        private TextView _textView;

        /// <summary>
        /// The wrap-content params are created once and reused by every width measurement.
        /// </summary>
        private readonly ViewGroup.LayoutParams _widthParams;

        public TextMeasurer(TextView textView)
        {
            _textView = textView;
            _widthParams = new ViewGroup.LayoutParams(
                ViewGroup.LayoutParams.WrapContent,
                ViewGroup.LayoutParams.WrapContent);
        }

        public void Dispose()
        {
            _textView.Dispose();
            // After Dispose, any measure call throws NullReferenceException on the cleared field.
            _textView = null;
        }
        
        public ValueTask<int> MeasureWidth(string text)
        {
            _textView.SetMaxLines(1);
            _textView.LayoutParameters = _widthParams;
            _textView.Text = text;

            // Unspecified specs let the view take its natural size, so the result is the whole
            // text on one line plus any compound drawable already set on the view.
            var widthSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            var heightSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            _textView.Measure(widthSpec, heightSpec);

            return new ValueTask<int>(_textView.MeasuredWidth);
        }

        public int MeasureHeight(string text, int width, bool wrapText, int maxLines)
        {
            _textView.Text = text;
            // When wrapText is false, maxLines is ignored and the text is limited to one line.
            _textView.SetMaxLines(wrapText
                ? maxLines
                : 1);
            _textView.LayoutParameters = new ViewGroup.LayoutParams(width, ViewGroup.LayoutParams.WrapContent);

            // An exact width forces line breaks at that width while the height stays unbounded;
            // text needing two lines at that width with maxLines 3 measures two lines tall.
            var widthSpec = View.MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly);
            var heightSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);

            _textView.Measure(widthSpec, heightSpec);

            return _textView.MeasuredHeight;
        }
    }
}
