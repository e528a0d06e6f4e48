/*
 * Vertically scrolling container that splits its children at the last page-break child. The views
 * from that child to the end form the head, laid out below a computed top gap. All earlier views
 * form the tail, laid out above the top edge at negative Y, so it is reached only by scrolling
 * below zero. Children come from an MvvmCross adapter with a change event. Drags and flings move
 * the scroll position between MinimumYScroll and MaximumYScroll, and OnScrollChanged slides the
 * tail toward the head, raising TailShown or TailHidden. OnMeasure sets tailHeight, which OnLayout
 * and MinimumYScroll read, so measuring must come before either.
 */
using System;
using System.Collections.Specialized;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Attributes;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Views.Execution.Controls;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Android.Animation;
using Cirrious.MvvmCross.Binding;
using View = Android.Views.View;
using Math = System.Math;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
	public class HeadTailLayout : ViewGroup, IMvxWithChangeAdapter
    {
        /// <summary>
        /// Obtained on the first touch event and recycled and nulled on Up, so each gesture gets a
        /// fresh tracker.
        /// </summary>
        private VelocityTracker velocityTracker;
        /// <summary>
        /// Drives fling and ScrollBack animations; ComputeScroll applies its positions frame by
        /// frame.
        /// </summary>
        private Scroller scroller;
        /// <summary>
        /// Once true, OnInterceptTouchEvent takes the gesture away from the children.
        /// </summary>
        private bool beingDragged;
        private float lastMotionY;
        private int touchSlop; 
        /// <summary>
        /// Summed measured height plus margin of the visible tail views, set in OnMeasure.
        /// </summary>
        private int tailHeight;
        /// <summary>
        /// Gap in raw pixels, not converted from dp, left between the bottom of the tail and the
        /// top edge. It also deepens MinimumYScroll and feeds the tail offset in OnScrollChanged.
        /// </summary>
        private const int TAIL_BOTTOM_NEGATIVE_DISTANCE = 120;
		
		//Binding
	    private IMvxAdapterWithChangedEvent adapter;
		/// <summary>
		/// The XML constructor supplies a default adapter, so Adapter is never null after
		/// construction through this path.
		/// </summary>
		public HeadTailLayout(Context context, IAttributeSet attrs)
			: this(context, attrs, new MvxAdapterWithChangedEvent(context))
		{
		}

		/// <summary>
		/// Margin in dp; ItemMargin converts it to pixels on each use.
		/// </summary>
		private  int ITEM_MARGIN = 8;

		public HeadTailLayout(Context context, IAttributeSet attrs, IMvxAdapterWithChangedEvent adapter)
			: base(context, attrs)
		{
			scroller = new Scroller(context);
			touchSlop = ViewConfiguration.Get(context).ScaledTouchSlop;

			// The item template id comes from the layout attributes and is applied only when an
			// adapter is supplied.
			var templateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
			if(adapter != null)
			{
				Adapter = adapter;
				Adapter.ItemTemplateId = templateId;
			}
			
			// Removed children lose their bindings, so a discarded view no longer receives
			// updates.
			ChildViewRemoved += OnChildViewRemoved;
		}
		
		public void AdapterOnDataSetChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
		{
			Log.WriteLine(LogPriority.Debug, "HeadTailLayout", "AdapterOnDataSetChanged");
			// Clears the view saved on a configuration change, so OnSizeChanged does not scroll to
			// a view that may have left the list.
			firstVisibleDescendant = null;
			this.UpdateDataSetFromChange(sender, eventArgs);
		}

		private void OnChildViewRemoved(object sender, ChildViewRemovedEventArgs childViewRemovedEventArgs)
		{
			if (childViewRemovedEventArgs.Child is IMvxBindingContextOwner)
				((IMvxBindingContextOwner) childViewRemovedEventArgs.Child).ClearAllBindings();
		}
		
        public IMvxAdapterWithChangedEvent Adapter
		{
			get { return adapter; }
			protected set
			{
				Log.WriteLine (LogPriority.Debug, "HeadTailLayout", "Adapter.set");
				var oldAdapter = adapter;
				// Assigning the same adapter again is a no-op and avoids attaching the handler
				// twice.
				if (oldAdapter == value)
					return;

				if (oldAdapter != null)
				{
					oldAdapter.DataSetChanged -= AdapterOnDataSetChanged;
					if (value != null)
					{
						// The new adapter inherits the old items and template, so a data binding
						// made before the swap keeps working.
						value.ItemsSource = oldAdapter.ItemsSource;
						value.ItemTemplateId = oldAdapter.ItemTemplateId;
					}
				}

				adapter = value;
				if (adapter != null)
					adapter.DataSetChanged += AdapterOnDataSetChanged;

				if (adapter == null)
					MvxBindingTrace.Warning("Setting Adapter to null is not recommended - you may lose ItemsSource binding when doing this");
			}
		}

		/// <summary>
		/// Forwards to the adapter, so it needs a non-null Adapter.
		/// </summary>
		[MvxSetToNullAfterBinding]
        public IEnumerable ItemsSource
		{
			get
			{
				return Adapter.ItemsSource;
			}
			set
			{
				Adapter.ItemsSource = value;
			}
		}

		public int ItemTemplateId
		{
			get { return Adapter.ItemTemplateId; }
			set { Adapter.ItemTemplateId = value; }
		}

		
		
		/// <summary>
		/// Pixels at the bottom that count as outside the viewport: they are subtracted from the
		/// viewport bottom in visibility checks and added in MaximumYScroll.
		/// </summary>
		public int AdditionalBottomSpace { get; set; }

        public override void RequestChildFocus(View child, View focused)
        {
			// A focused, enabled view outside the viewport is scrolled into view before the base
			// handles focus.
			if (focused != null && focused.Enabled && !IsDescendantInViewPort(focused))
            {
                ScrollToDescendant(focused);
            }

            base.RequestChildFocus(child, focused);
        }

        public override void AddView(View child, int index)
        {
			// Appending to a non-empty layout goes through AddHeadView for its animation. The
			// first child and inserts at other positions are added directly without animation.
			if (index == ChildCount && HasViews)
			{				
                AddHeadView(child);
            }
            else
            {
                base.AddView(child, index);
			}
		}

        public void AddHeadView(View view)
        {
			// Example: a single 200-px head view at Top 50 starts its slide 120 + 200 + 50 = 370
			// px below its new place. Each later view's offset grows by the previous heights and
			// margins.
			if(IsPageBreakView(view))
			{
				int lastY = -TAIL_BOTTOM_NEGATIVE_DISTANCE;
				foreach(var headView in HeadViews)
				{
					lastY -= headView.Height;
					headView.ClearAnimation();
					var anim = new TranslateAnimation(0, 0, Math.Abs(lastY) + headView.Top, 0);
					anim.Duration = 400;
					headView.StartAnimation(anim);
					lastY -= ItemMargin;
				}
			}
		
			base.AddView(view);
			
			var scrollY = ScrollY;
			var height = Height;
			// The new view slides up from one full layout height below. FillAfter keeps the final
			// position once the animation ends.
			var anim1 = new TranslateAnimation(0,0,Height,0);
			anim1.Duration = 300;
			anim1.FillAfter = true;
			anim1.FillEnabled = true;
			view.StartAnimation(anim1);
			
			PostInvalidate ();
        }

        /// <summary>
        /// Adds the Top of each ancestor up to this layout, e.g. Top 100 inside a group at Top 300
        /// gives 400. The view must be inside this layout, or the walk leaves the tree.
        /// </summary>
        private int GetDescendantTop(View descendant)
        {
            View view = descendant;
            int descendantTop = descendant.Top;
            while (!view.Parent.Equals(this))
            {
                view = (View)view.Parent;
                descendantTop += view.Top;
            }

            return descendantTop;
        }

        /// <summary>
        /// Set in OnConfigurationChanged, consumed in OnSizeChanged, cleared when the data set
        /// changes.
        /// </summary>
        View firstVisibleDescendant;
        protected override void OnConfigurationChanged(Configuration newConfig)
        {
            Rect hitRect = new Rect();
            GetHitRect(hitRect);
            var allChildren = this.GetAllChildren();
            // Records the first execution control still partly visible before the configuration
            // change, so it can be brought back into view after the resize.
            firstVisibleDescendant = allChildren.FirstOrDefault(v => v is IExecutionControl && v.GetLocalVisibleRect(hitRect));
            base.OnConfigurationChanged(newConfig);
        }

        /// <summary>
        /// Follows the FocusedChild chain to the deepest focused view.
        /// </summary>
        private View FocusedDescendant {
            get
            {
                View focusedDescendant = FocusedChild;
                while (focusedDescendant is ViewGroup && ((ViewGroup)focusedDescendant).FocusedChild != null)
                {
                    focusedDescendant = ((ViewGroup)focusedDescendant).FocusedChild;
                }

                return focusedDescendant;
            }
        }

        private bool IsDescendantInViewPort(View descendant)
        {
            int descendantTop = GetDescendantTop(descendant);
            // Example: ScrollY 0, Height 800 and AdditionalBottomSpace 100 give a bottom of 700,
            // so a view at 650 with height 100 reaches 750 and counts as outside.
            int viewportBottom = ScrollY + Height - AdditionalBottomSpace;
            if (descendantTop + descendant.Height > viewportBottom)
                return false;

            if (descendantTop < ScrollY)
                return false;

            return true;
        }


        /// <summary>
        /// The bottom is fixed first and the top second. A view taller than the viewport therefore
        /// ends up aligned to its top. Neither step is clamped to the scroll limits.
        /// </summary>
        private void ScrollToDescendant(View descendant)
        {
            int descendantTop = GetDescendantTop(descendant);
            int descendantBottom = descendantTop + descendant.Height;
            int viewportBottom = ScrollY + Height - AdditionalBottomSpace;

            if (descendantBottom > viewportBottom)
            {
                int diff = descendantBottom - viewportBottom;
                ScrollBy(0, diff);
            }

            if (descendantTop < ScrollY)
            {
                ScrollTo(0, descendantTop);
            }
        }

        public event EventHandler TailShown;
        public event EventHandler TailHidden;

        public override void ComputeScroll()
        {
            base.ComputeScroll();
            if (scroller.ComputeScrollOffset())
            {
                // The scroller's position is clamped every frame, so a fling cannot overshoot the
                // limits. PostInvalidate keeps ComputeScroll running until the scroller finishes.
                var y = Math.Max(Math.Min(scroller.CurrY, MaximumYScroll), MinimumYScroll);
                if (y != ScrollY)
                {
                    ScrollTo(0, y);
                    PostInvalidate();
                }
            }
        }

        public void ScrollBack()
        {
            if(scroller!=null)
            {
                try{
                    // Animates from the current ScrollY back to 0 over the scroller's default
                    // duration.
                    scroller.StartScroll(0, ScrollY, 0, -1 * ScrollY);
                }catch(ObjectDisposedException){
                    Log.WriteLine(LogPriority.Error,"HeadTailLayout","Scroller disposed");
                }
            }
            PostInvalidate();
        }

        public void DoScroll(float distanceY)
        {
            // Example: ScrollY 0, distanceY -50 and a minimum of -300 give -50. Anything below
            // -300 stops at -300.
            var y = Math.Max(Math.Min(ScrollY + (int)distanceY, MaximumYScroll), MinimumYScroll);
            Log.WriteLine(LogPriority.Debug, "HeadTailLayout",
                "distanceY=" + distanceY + ", scrollY=" + ScrollY + ", y=" + y + ", minY=" + MinimumYScroll + ", maxY=" + MaximumYScroll);
            if (y != ScrollY)
            {
                ScrollTo(0, y);
                PostInvalidate();
            }
        }

        public void DoFling(float velocityY)
        {
            scroller.ForceFinished(true);
            // Velocity is negated because a downward finger fling, which is positive, must lower
            // ScrollY. Any running fling is stopped first.
            scroller.Fling(0, ScrollY, 0, (int)-velocityY, 0, 0, MinimumYScroll, MaximumYScroll);
            PostInvalidate();
        }

        public override void ScrollTo(int x, int y)
        {
            Log.WriteLine(LogPriority.Debug, "HeadTailLayout", "ScrollTo " + y);

            base.ScrollTo(x, y);

            Log.WriteLine(LogPriority.Debug, "HeadTailLayout", "ScrollY is now " + ScrollY);
        }

		private int Headspace
		{
			get
			{
                var itemheight = 0;
                foreach (var v in HeadViews.Where(v => v.Visibility == ViewStates.Visible && v.MeasuredHeight > 0))
                {
					itemheight += v.MeasuredHeight + ItemMargin;
				}

				// When the visible head fits within the height minus two margins, the top gap is a
				// third of the free space, e.g. Height 900 and items 300 give 200. Otherwise the
				// gap is one margin.
				if (itemheight < Height - 2 * ItemMargin)
				{
					return (Height - itemheight)/3;
				}
				return ItemMargin;
			}
        }
        private int MinimumYScroll
        {
            get
            {
                // Negative enough to show the whole tail and its gap, e.g. margin 16 and
                // tailHeight 400 give -536.
                if (HasViews)
                    return -1 * (ItemMargin + tailHeight + TAIL_BOTTOM_NEGATIVE_DISTANCE);
                else
                    return 0;
            }
        }

        public int MaximumYScroll
        {
            get
            {
				if (HasViews)
                {
                    var lastHeadView = HeadViews.Last();
                    // Reads laid-out Top values, so it is meaningful only after layout. It stays 0
                    // while the last head view plus the extra bottom space fits. Otherwise it
                    // allows scrolling until that view's bottom sits one margin above the bottom
                    // edge.
                    if (lastHeadView.Top + lastHeadView.Height + AdditionalBottomSpace < Height - 2*ItemMargin)
                        return 0;
                    else
                        return ItemMargin + lastHeadView.Top + lastHeadView.Height + AdditionalBottomSpace - Height;
                }
                else
                    return 0;
            }
        }

	    private int ItemMargin {
            get
			{
				return ViewEx.DpToPx(this, ITEM_MARGIN);
            }
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
			base.OnSizeChanged(w, h, oldw, oldh);
			// After a configuration change the saved control is brought back into view. Otherwise
			// the scroll is only pulled back within the new maximum.
			if(firstVisibleDescendant != null)
			{
                if (!IsDescendantInViewPort(firstVisibleDescendant))
                {
                    ScrollToDescendant(firstVisibleDescendant);
                }
            }
			else if(ScrollY > MaximumYScroll)
            {
                ScrollTo(0,MaximumYScroll);
            }

        }

        protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
            Log.WriteLine(LogPriority.Debug, "HeadTailLayout", "ScrollChanged: " + ScrollY);
            // Each tail view is shifted so that the gap between the last visible tail view and the
            // first head view becomes tailY. Example: margin 16, head.Top 100 and ScrollY -50 give
            // a gap of 186. At ScrollY -250 the value clamps to 16, the tail sits one margin above
            // the head and TailShown fires. TailHidden fires when the previous gap was exactly one
            // margin and the new one is different.
            if (ScrollY < 0)
            {
				var head = HeadViews.FirstOrDefault();
				var tailViews = TailViews.ToList();
				if (tailViews.Any(v => v.Visibility == ViewStates.Visible && v.MeasuredHeight > 0))
				{
					var lastTailView = tailViews.Last(v => v.Visibility == ViewStates.Visible && v.MeasuredHeight > 0);
					var tailY = Math.Max(ItemMargin + TAIL_BOTTOM_NEGATIVE_DISTANCE + head.Top + ScrollY, ItemMargin);
					var headY = head.Top - lastTailView.Bottom;

					if (tailY != headY)
					{
						foreach (var v in tailViews)
						{
							v.OffsetTopAndBottom(-1 * (tailY - headY));
						}

						if (head.Top -lastTailView.Bottom == (ItemMargin))
						{
							if (TailShown != null)
								TailShown(this, null);
						}
                        else if (headY == ItemMargin)
						{
							if (TailHidden != null)
								TailHidden(this, null);
						}
					}
				}
			}
            
			base.OnScrollChanged(l, t, oldl, oldt);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // While a drag is under way, every move is intercepted at once.
            if ((ev.Action == MotionEventActions.Move) && (beingDragged))
            {
                return true;
            }
            
            var y = ev.GetY();
            switch (ev.Action)
            {
                case MotionEventActions.Move:

                    if ((int)Math.Abs(y - lastMotionY) > touchSlop)
                    {
                        beingDragged = true;
                    }
                    break;
                case MotionEventActions.Down:
                    lastMotionY = (int)y;
                    // A Down during a running fling counts as a drag, so the touch stops the fling
                    // instead of reaching a child.
                    beingDragged = !scroller.IsFinished;
                    break;
                case MotionEventActions.Cancel:
                case MotionEventActions.Up:
                    beingDragged = false;
                    break;
            }

            return beingDragged;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // With no scroll range, for example no children, where both limits are 0, the touch is
            // not consumed.
            if (MinimumYScroll == MaximumYScroll)
                return false;
            
            if (velocityTracker == null)
            {
                velocityTracker = VelocityTracker.Obtain();
            }
            velocityTracker.AddMovement(e);

            var y = e.GetY();
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    if (!scroller.IsFinished)
                    {
                        scroller.AbortAnimation();
                    }
                    lastMotionY = y;
                    break;
                case MotionEventActions.Move:
                    // Moving the finger up gives a positive delta, which raises ScrollY.
                    int deltaY = (int)(lastMotionY - y);
                    lastMotionY = y;
                    DoScroll(deltaY);
                    break;
                case MotionEventActions.Up:
                    // Velocity in pixels per second for pointer 0. Only flings faster than the
                    // system minimum start scrolling.
                    velocityTracker.ComputeCurrentVelocity(1000);
                    int vy = (int)velocityTracker.GetYVelocity(0);
                    if ((Math.Abs(vy) > ViewConfiguration.Get(Context).ScaledMinimumFlingVelocity))
                    {
                        DoFling(vy);
                    }
                    velocityTracker.Recycle();
                    velocityTracker = null;
                    break;
            }

            return true;
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            if (HasViews)
            {
                var height = 0;

				// Tail views stack downward from -(tailHeight + 120), each inset by one margin at
				// the sides. Hidden or zero-height views are not laid out and keep their old
				// frames.
				height = -(tailHeight + TAIL_BOTTOM_NEGATIVE_DISTANCE);
				foreach (var v in TailViews)
				{
                    if (v.Visibility == ViewStates.Visible && v.MeasuredHeight > 0)
                    {
						v.Layout(ItemMargin, height, Width - ItemMargin, height + v.MeasuredHeight);
						height += v.MeasuredHeight + ItemMargin;
					}
				}

				height = Headspace;
				
				foreach (var v in HeadViews)
				{
                    if (v.Visibility == ViewStates.Visible && v.MeasuredHeight > 0)
                    {
						v.Layout(ItemMargin, height, Width - ItemMargin, height + v.MeasuredHeight);
						height += v.MeasuredHeight + ItemMargin;
					}
				}
			}
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            var itemHeight = 0;
            var something = true;
			View firstHeadView = null;
			if (HasViews)
			{
				firstHeadView = HeadViews.FirstOrDefault();
            }
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                var layoutParams = child.LayoutParameters;
                var w = GetChildMeasureSpec(widthMeasureSpec, 2*ItemMargin, LayoutParams.MatchParent);
                // Children get the full width minus two margins and an unbounded height, so each
                // takes the height it asks for.
                var h = GetChildMeasureSpec(MeasureSpec.MakeMeasureSpec(MeasuredHeight, MeasureSpecMode.Unspecified), 2*ItemMargin, layoutParams.Height);
                
                child.Measure(w, h);
                
				// Heights are summed only for children before the first head view, which makes the
				// total the tail height.
				if(something && child == firstHeadView)
					something = false;
				if(child.Visibility == ViewStates.Visible && child.MeasuredHeight > 0 && something)
					itemHeight += child.MeasuredHeight + ItemMargin;
            }

            tailHeight = itemHeight;
            SetMeasuredDimension(widthMeasureSpec, heightMeasureSpec);
        }

		 private bool HasViews
        {
            get { return ChildCount > 0; }
        }

		/// <summary>
		/// By default every child is a break, so the head is only the last child and the tail is
		/// all earlier ones. Subclasses override this to group several children into the head.
		/// </summary>
		protected virtual bool IsPageBreakView(View view)
		{
			return true;
		}
		
		private IEnumerable<View> HeadViews
		{
			get
			{
                var views = new List<View>();
                if (HasViews)
                {
					// Walks back from the last child to the nearest break, keeping the break, then
					// restores child order. Example: A as the only break, then B and C, gives A,
					// B, C. Throws when there are no children.
					for (int i = ChildCount -1; i >= 0; i--)
					{
						var v = GetChildAt(i);
						views.Add(v);
						if(IsPageBreakView(v))
						{
							break;
						}
					}
					
					views.Reverse();
					return views;
				}
				else
				{
					throw new InvalidOperationException("There are no children");
				}
			}
		}
		
		private IEnumerable<View> TailViews
        {
            get
            {
				var first = true;
                var views = new List<View>();
				// Collects every child before the last break, in child order, and returns an empty
				// list when there is no break.
				for (int i = ChildCount -1; i >= 0; i--)
				{
					var v = GetChildAt(i);
					if(!first)
						views.Add(v);
					
					if(IsPageBreakView(v))	
						first = false;
				}       
				views.Reverse();
				return views;
            }
        }
    }
}
