/*
 * Lays items out in one horizontal row and gives every child the same width: the RecyclerView's
 * width divided by the item count. The width is recomputed whenever items are added, removed or
 * changed, and when a new size arrives through OnSizeChanged. Every layout params object the
 * manager creates or accepts carries that width.
 */
using System.Drawing;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView
{
    public class PinnedUserstepPhoneLayoutManager : LinearLayoutManager, IRecyclerViewSizeChangedHandler
    {
        private int itemWidth;

        public PinnedUserstepPhoneLayoutManager(Context conext) : base(conext, Horizontal, false)
        {
        }

        public override bool CheckLayoutParams(RecyclerView.LayoutParams lp)
        {
            // Params with any other width fail this check, so RecyclerView replaces them through
            // GenerateLayoutParams, which stamps the current width.
            return lp.Width == this.itemWidth;
        }

        public override RecyclerView.LayoutParams GenerateLayoutParams(Context cValue, IAttributeSet attrs)
        {
            RecyclerView.LayoutParams c = base.GenerateLayoutParams(cValue, attrs);
            c.Width = this.itemWidth;
            return c;
        }

        public override RecyclerView.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams lp)
        {
            RecyclerView.LayoutParams c = base.GenerateLayoutParams(lp);
            c.Width = this.itemWidth;
            return c;
        }

        public override void OnItemsChanged(RecyclerView recyclerView)
        {
            base.OnItemsChanged(recyclerView);
            UpdateLayout(recyclerView.Width);
        }

        public override void OnItemsAdded(RecyclerView recyclerView, int positionStart, int itemCount)
        {
            base.OnItemsAdded(recyclerView, positionStart, itemCount);
            UpdateLayout(recyclerView.Width);
        }

        public override void OnItemsRemoved(RecyclerView recyclerView, int positionStart, int itemCount)
        {
            base.OnItemsRemoved(recyclerView, positionStart, itemCount);
            UpdateLayout(recyclerView.Width);
        }

        public void OnSizeChanged(SizeF newSize)
        {
            UpdateLayout((int)newSize.Width);
        }

        private void UpdateLayout(int width)
        {
            if (ItemCount > 0)
            {
                // Integer division drops the remainder: a width of 1000 with 3 items gives 333
                // each, leaving 1 pixel unused. With no items the width is 0, which avoids
                // dividing by zero.
                this.itemWidth = width/ ItemCount;
            }
            else
            {
                this.itemWidth = 0;
            }
        }
    }
}
