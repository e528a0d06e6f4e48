/*
 * Measures text sizes by setting each string on one template TextView and calling Measure, so the
 * results reflect that view's font, padding and drawables. MeasureWidths returns, per column key,
 * the widest single-line width among that column's texts. MeasureHeight returns the height of one
 * text at an exact width. After Dispose, both methods return zeros instead of measuring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Table
{
    class TextMeasurer : ITextMeasurer
    {
        /// <summary>
        /// Not readonly, because Dispose clears it to mark the measurer unusable.
        /// </summary>
        private TextView _textView;
        /// <summary>
        /// One wrap-content parameter object is reused for every width measurement.
        /// </summary>
        private readonly ViewGroup.LayoutParams _widthParams;

        public TextMeasurer(TextView textView)
        {
            _textView = textView;
            _widthParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        }
        
        public void Dispose()
        {
            _textView?.Dispose();
            _textView = null;
        }

        public ValueTask<Dictionary<int, int>> MeasureWidths(Dictionary<int, List<string>> textsByColumn)
        {
            if (_textView == null)
            {
                // After Dispose, every column key still gets an entry, with width 0.
                return new ValueTask<Dictionary<int, int>>(textsByColumn.ToDictionary(p => p.Key, p => 0));
            }
            
            var result = new Dictionary<int, int>(textsByColumn.Count);
            // An unspecified width lets the single-line text take its natural width. For example,
            // texts measuring 40 and 72 pixels give the column 72, and a column with no texts gets
            // 0.
            var widthPlusPaddingMeasureSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            var heightMeasureSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            
            foreach (var pair in textsByColumn)
            {
                var maxWidth = 0;
                foreach(var text in pair.Value)
                {
                    _textView!.SetMaxLines(1);
                    _textView.LayoutParameters = _widthParams;
                    _textView.Text = text;
                    _textView.Measure(
                        widthPlusPaddingMeasureSpec,
                        heightMeasureSpec);

                    var measuredWidth = _textView.MeasuredWidth;

                    if (measuredWidth > maxWidth)
                    {
                        maxWidth = measuredWidth;

                    }
                }
                result[pair.Key] = maxWidth;
            }

            return new ValueTask<Dictionary<int, int>>(result);
        }

        /// <summary>
        /// When wrapText is false, the text is limited to one line. When it is true, it is limited
        /// to maxLines, so text that would wrap to five lines with maxLines 3 reports the height of
        /// three lines.
        /// </summary>
        public int MeasureHeight(string text, int width, bool wrapText, int maxLines)
        {
            if (_textView == null)
            {
                return 0;
            }

            _textView.Text = text;
            _textView.SetMaxLines(wrapText ? maxLines : 1);
            _textView.LayoutParameters = new ViewGroup.LayoutParams(width, ViewGroup.LayoutParams.WrapContent);

            // An exact width makes the text wrap at the given column width before its height is
            // read.
            var widthMeasureSpec = View.MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly);
            var heightMeasureSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);

            _textView.Measure(widthMeasureSpec, heightMeasureSpec);

            return _textView.MeasuredHeight;
        }
    }
}
