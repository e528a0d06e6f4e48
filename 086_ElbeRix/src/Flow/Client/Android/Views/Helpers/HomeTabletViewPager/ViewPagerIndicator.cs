/*
 * A custom view that draws a centred page title with a row of dots beneath it, where the current
 * page's dot is dark and the rest are light. UpdateValues shortens the title to fit, stores the
 * page counts and invalidates the view. OnDraw then draws the title followed by the dots.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using ElbeRix.Flow.Client.Android.Helpers;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.HomeTabletViewPager
{
    public class ViewPagerIndicator : View
    {
        /// <summary>
        /// Sizes in dp, converted to pixels once in the constructor.
        /// </summary>
        private const float TEXT_SIZE = 20;
        private const float MARGIN = 25;
        private const float DOT_RADIUS = 5;
        private const float DOT_SPACING = 30;

        private readonly float textSize;
        private readonly float margin;
        private readonly float dotRadius;
        private readonly float dotSpacing;
        private readonly Color TEXT_COLOR = Color.DarkGray;
        private readonly Color INACTIVE_COLOR = Color.LightGray;
        private readonly Color ACTIVE_COLOR = Color.DarkGray;

        private int totalPages;
        private int currentPage;
        private string title = string.Empty;

        public ViewPagerIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            textSize = this.DpToPx(TEXT_SIZE);
            margin = this.DpToPx(MARGIN);
            dotRadius = this.DpToPx(DOT_RADIUS);
            dotSpacing = this.DpToPx(DOT_SPACING);
        }

        public void UpdateValues(string title, int totalPages, int currentPage, int avaliableWidth)
        {
            // The title is cut through CutStringAfterSpace to 50 less than the given width, which
            // leaves some margin around the text.
            var shortTitle = TextMeasurementHelpers.CutStringAfterSpace(title, (avaliableWidth - 50), this);
            this.title = shortTitle;
            this.totalPages = totalPages;
            this.currentPage = currentPage;

            Invalidate();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            DrawTitle(canvas);
            DrawIndicator(canvas);
        }

        private void DrawTitle(Canvas canvas)
        {
            using (var titlePaint = new Paint(PaintFlags.AntiAlias))
            {
                titlePaint.SetTypeface(Typeface.Default);
                titlePaint.TextSize = textSize;
                titlePaint.Color = TEXT_COLOR;

                float textWidth = titlePaint.MeasureText(title);

                // Horizontally centred, with the baseline one text size plus one margin from the
                // top.
                var x = (Width - textWidth) / 2;
                var y = textSize + margin;

                canvas.DrawText(title, x, y, titlePaint);
            }
        }

        private void DrawIndicator(Canvas canvas)
        {
            using (var dotPaint = new Paint(PaintFlags.AntiAlias))
            {
                // The distance from the first dot centre to the last. With 60 px spacing and 4
                // pages it is 180, so in a 1000 px view the centres are 410, 470, 530 and 590.
                float dotsWidth = dotSpacing * (totalPages - 1);

                var startX = (Width - dotsWidth) / 2;
                // The dots sit one margin below the title baseline.
                var y = textSize + 2 * margin;

                // No dots are drawn when totalPages is 0. A currentPage outside the range leaves
                // every dot light.
                for (int i = 0; i < totalPages; i++)
                {
                    dotPaint.Color = (i == currentPage) ? ACTIVE_COLOR : INACTIVE_COLOR;
                    canvas.DrawCircle(startX, y, dotRadius, dotPaint);
                    startX += dotSpacing;
                }
            }
        }
    }
}
