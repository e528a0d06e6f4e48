/*
 * A grid layout manager for the tablet home screen that sizes its cells from the screen size and
 * the item count. When the items change or UpdateScreenSize is called, it picks the column count
 * and computes a square item side and the spacing. It then pads the RecyclerView horizontally to
 * centre the grid and passes these values to HomeViewTabletItemDecorator. Layout params generated
 * for items get the computed size and vertical margins. The column count must be set before the
 * layout is calculated, because the size formulas read SpanCount.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using ElbeRix.Flow.Client.Android.Helpers;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView
{
    public class HomeViewTabletLayoutManager : GridLayoutManager
    {
        /// <summary>
        /// The share of the relevant screen dimension that items may fill. MaxSize and Spacing are
        /// in dp.
        /// </summary>
        private const float FillFactor = 0.8f;
        private const int MaxSize = 300;
        private const int Spacing = 20;

        private readonly HomeViewTabletItemDecorator decorator;

        private float screenWidth;
        private float screenHeight;

        private int itemSide;
        private int spacing;

        /// <summary>
        /// Set by UpdateScreenSize so that existing params fail CheckLayoutParams. Once set it
        /// stays true, so every later view gets freshly generated params with the current size.
        /// </summary>
        private bool hasInvalidLayoutParams;
        private int spanCount;

        public HomeViewTabletLayoutManager(Context context, float screenWidth, float screenHeight, HomeViewTabletItemDecorator decorator) : base(context, 3)
        {
            this.screenWidth = screenWidth;
            this.screenHeight = screenHeight;
            this.decorator = decorator;
        }

        public override void OnItemsChanged(RecyclerView recyclerView)
        {
            base.OnItemsChanged(recyclerView);

            SetColumnsCount(ItemCount);
            CalculateLayout(recyclerView);

            decorator.UpdateDecoration(spacing, (int) screenHeight, itemSide);
        }

        public override bool CheckLayoutParams(RecyclerView.LayoutParams lp)
        {
            // Returning false makes RecyclerView replace a view's params through
            // GenerateLayoutParams, which applies the current itemSide and spacing.
            return !hasInvalidLayoutParams && base.CheckLayoutParams(lp);
        }

        public override RecyclerView.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams lp)
        {
            var result = base.GenerateLayoutParams(lp);
            return UpdateLayoutParams(result);
        }

        public override RecyclerView.LayoutParams GenerateLayoutParams(Context cValue, IAttributeSet attrs)
        {
            var result = base.GenerateLayoutParams(cValue, attrs);
            return UpdateLayoutParams(result);
        }

        public void UpdateScreenSize(float newWidth, float newHeight, RecyclerView recyclerView)
        {
            screenWidth = newWidth;
            screenHeight = newHeight;

            SetColumnsCount(ItemCount);
            CalculateLayout(recyclerView);

            decorator.UpdateDecoration(spacing, (int) screenHeight, itemSide);

            // Set last, after itemSide and spacing are updated, so regenerated params use the new
            // values.
            hasInvalidLayoutParams = true;
        }

        public void OnSizeChanged(SizeF newSize)
        {
        }

        private RecyclerView.LayoutParams UpdateLayoutParams(RecyclerView.LayoutParams lp)
        {
            lp.Height = itemSide;
            lp.Width = itemSide;
            // Half the spacing above and below each item gives a full spacing between rows.
            lp.SetMargins(0, spacing / 2, 0, spacing / 2);
            return lp;
        }

        /// <summary>
        /// Example: a 1600 × 1000 px landscape screen at density 2 with 10 items uses 5 columns and
        /// a maxSize of 600. itemSide is min(600, 1600 × 0.8 / 5) = 256 and spacing is 40. The
        /// leftover width is 1600 - 200 - 1280 = 120, giving 60 px of padding on each side.
        /// </summary>
        private void CalculateLayout(RecyclerView recyclerView)
        {
            var minSize = Math.Min(screenWidth, screenHeight);
            var maxSize = recyclerView.Context.DpToPx(MaxSize);

            if (SpanCount == 1)
            {
                itemSide = (int) Math.Min(maxSize, minSize * FillFactor);
            }
            else if (SpanCount == 2 && ItemCount == 4)
            {
                itemSide = (int) Math.Min(maxSize, minSize * FillFactor / SpanCount);
            }
            else if (SpanCount == 2)
            {
                itemSide = (int) Math.Min(maxSize, screenWidth * FillFactor / SpanCount);
            }
            else if (SpanCount == 3)
            {
                itemSide = (int) Math.Min(maxSize, screenWidth * FillFactor / SpanCount);
            }
            else
            {
                itemSide = (int) Math.Min(maxSize, screenWidth * FillFactor / 5);
            }

            spacing = recyclerView.Context.DpToPx(Spacing);

            var totalSpacingWidth = spacing * SpanCount;

            var totalWidthSpace = screenWidth - totalSpacingWidth - itemSide * SpanCount;
            var horizontalPadding = (int)(totalWidthSpace / 2);

            recyclerView.SetPadding(horizontalPadding, 0, horizontalPadding,  0);
        }

        /// <summary>
        /// One to three items sit in a single row, and four items form a 2 × 2 grid. More items use
        /// 5 columns in landscape, which includes a square screen, or 3 in portrait. Zero items
        /// fall through to the default case.
        /// </summary>
        private void SetColumnsCount(int itemCount)
        {
            var isLandscape = screenWidth >= screenHeight;
            switch (itemCount)
            {
                case 1:
                    SpanCount = 1;
                    break;
                case 2:
                    SpanCount = 2;
                    break;
                case 3:
                    SpanCount = 3;
                    break;
                case 4:
                    SpanCount = 2;
                    break;
                default:
                    SpanCount = isLandscape ? 5 : 3;
                    break;
            }
        }
    }
}
