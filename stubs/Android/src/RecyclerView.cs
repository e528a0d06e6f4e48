// Stand-in for AndroidX RecyclerView: it binds a view holder for every item of its adapter (so each
// item's views exist and can be tapped), binds again when the adapter reports a change, and keeps its
// layout manager and decorations.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        private Adapter adapter;
        private readonly List<ItemDecoration> decorations = new();
        private readonly List<ViewHolder> holders = new();
        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RecyclerView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected RecyclerView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Adapter GetAdapter() => adapter;
        public void SetAdapter(Adapter value)
        {
            if (adapter != null) adapter.Observers.Remove(this);
            adapter = value;
            if (adapter != null) { adapter.Observers.Add(this); adapter.OnAttachedToRecyclerView(this); }
            Bind();
        }
        /// <summary>
        /// removeAndRecycle is ignored; the swap is a plain SetAdapter, so all holders are
        /// recreated.
        /// </summary>
        public void SwapAdapter(Adapter value, bool removeAndRecycle) => SetAdapter(value);
        public LayoutManager GetLayoutManager() => layout;
        public void SetLayoutManager(LayoutManager manager) { layout = manager; if (manager != null) manager.RecyclerView = this; }
        private LayoutManager layout;
        public ItemAnimator GetItemAnimator() => animator;
        public void SetItemAnimator(ItemAnimator a) => animator = a;
        private ItemAnimator animator = new DefaultItemAnimator();
        public void AddItemDecoration(ItemDecoration d) => decorations.Add(d);
        public void AddItemDecoration(ItemDecoration d, int index) => decorations.Insert(index, d);
        public void RemoveItemDecoration(ItemDecoration d) => decorations.Remove(d);
        public void RemoveItemDecorationAt(int index) => decorations.RemoveAt(index);
        public int ItemDecorationCount => decorations.Count;
        public ItemDecoration GetItemDecorationAt(int index) => decorations[index];
        public void InvalidateItemDecorations() { }
        public bool HasFixedSize { get; set; }
        public bool RevealOnFocusHint { get; set; } = true;
        public void SetHasFixedSize(bool fixedSize) => HasFixedSize = fixedSize;
        /// <summary>
        /// Scroll listeners are dropped and scrolling does nothing, so OnScrolled is never called
        /// here, unlike AndroidX.
        /// </summary>
        public void AddOnScrollListener(OnScrollListener l) { }
        public void RemoveOnScrollListener(OnScrollListener l) { }
        public void ClearOnScrollListeners() { }
        public void AddOnItemTouchListener(IOnItemTouchListener l) { }
        public void ScrollToPosition(int position) { }
        public void SmoothScrollToPosition(int position) { }
        public void SmoothScrollBy(int dx, int dy) { }
        public int ScrollState => 0;
        public bool IsComputingLayout => false;
        /// <summary>
        /// A new pool is returned on each call, where AndroidX returns the same pool each time.
        /// </summary>
        public RecycledViewPool GetRecycledViewPool() => new();
        public void SetRecycledViewPool(RecycledViewPool pool) { }
        public void SetItemViewCacheSize(int size) { }
        public int ComputeVerticalScrollOffset() => 0;
        public int ComputeVerticalScrollRange() => 0;
        public ViewHolder FindViewHolderForAdapterPosition(int position) => holders.FirstOrDefault(h => h.AdapterPosition == position);
        public ViewHolder FindViewHolderForLayoutPosition(int position) => FindViewHolderForAdapterPosition(position);
        public ViewHolder FindContainingViewHolder(View view) => holders.FirstOrDefault(h => h.ItemView == view || (view != null && h.ItemView.FindViewById(view.Id) == view));
        public ViewHolder GetChildViewHolder(View child) => holders.FirstOrDefault(h => h.ItemView == child);
        public int GetChildAdapterPosition(View child) => GetChildViewHolder(child)?.AdapterPosition ?? -1;
        public int GetChildLayoutPosition(View child) => GetChildAdapterPosition(child);
        public IReadOnlyList<ViewHolder> Holders => holders;

        /// <summary>Creates and binds a holder for each item of the adapter.</summary>
        internal void Bind()
        {
            // Unlike AndroidX, which binds only the items that fit on screen and binds none
            // without a layout manager, this binds every item with or without a layout manager.
            // Each rebind discards all holders and calls OnCreateViewHolder again.
            foreach (var h in holders) adapter?.OnViewRecycled(h);
            holders.Clear();
            RemoveAllViews();
            if (adapter == null) return;
            for (var i = 0; i < adapter.ItemCount; i++)
            {
                var type = adapter.GetItemViewType(i);
                var holder = adapter.OnCreateViewHolder(this, type);
                holder.Position = i; holder.ItemViewType = type;
                adapter.OnBindViewHolder(holder, i, new List<Java.Lang.Object>());
                holders.Add(holder);
                AddView(holder.ItemView);
                adapter.OnViewAttachedToWindow(holder);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Observers = new();
            public abstract int ItemCount { get; }
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => -1;
            public bool HasStableIds { get; set; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);
            public virtual void OnViewRecycled(Java.Lang.Object holder) { }
            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder) { }
            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder) { }
            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView) { }
            public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView) { }
            public void RegisterAdapterDataObserver(AdapterDataObserver observer) => dataObservers.Add(observer);
            public void UnregisterAdapterDataObserver(AdapterDataObserver observer) => dataObservers.Remove(observer);
            private readonly List<AdapterDataObserver> dataObservers = new();
            /// <summary>
            /// Every notification, whatever its range or payload, rebinds the whole list of each
            /// attached RecyclerView and calls only OnChanged on registered data observers;
            /// AndroidX updates just the named items and calls the matching range callback.
            /// </summary>
            private void Changed() { foreach (var r in Observers.ToList()) r.Bind(); foreach (var o in dataObservers.ToList()) o.OnChanged(); }
            public void NotifyDataSetChanged() => Changed();
            public void NotifyItemChanged(int position) => Changed();
            public void NotifyItemChanged(int position, Java.Lang.Object payload) => Changed();
            public void NotifyItemInserted(int position) => Changed();
            public void NotifyItemRemoved(int position) => Changed();
            public void NotifyItemMoved(int from, int to) => Changed();
            public void NotifyItemRangeChanged(int start, int count) => Changed();
            public void NotifyItemRangeChanged(int start, int count, Java.Lang.Object payload) => Changed();
            public void NotifyItemRangeInserted(int start, int count) => Changed();
            public void NotifyItemRangeRemoved(int start, int count) => Changed();
        }
        public abstract class AdapterDataObserver : Java.Lang.Object
        {
            public virtual void OnChanged() { } public virtual void OnItemRangeChanged(int start, int count) { } public virtual void OnItemRangeInserted(int start, int count) { }
            public virtual void OnItemRangeRemoved(int start, int count) { } public virtual void OnItemRangeMoved(int from, int to, int count) { }
        }
        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView)); }
            public View ItemView { get; }
            internal int Position { get; set; } = -1;
            public int AdapterPosition => Position;
            public int BindingAdapterPosition => Position;
            public int AbsoluteAdapterPosition => Position;
            public int LayoutPosition => Position;
            public int OldPosition => -1;
            /// <summary>
            /// Gives the position, where AndroidX gives the adapter's stable id when HasStableIds
            /// is set and -1 otherwise.
            /// </summary>
            public long ItemId => Position;
            public int ItemViewType { get; internal set; }
            public bool IsRecyclable { get; set; } = true;
            public void SetIsRecyclable(bool recyclable) => IsRecyclable = recyclable;
        }
        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView RecyclerView { get; set; }
            public int ChildCount => RecyclerView?.ChildCount ?? 0;
            public View GetChildAt(int index) => RecyclerView?.GetChildAt(index);
            public int ItemCount => RecyclerView?.GetAdapter()?.ItemCount ?? 0;
            public View FindViewByPosition(int position) => RecyclerView?.FindViewHolderForAdapterPosition(position)?.ItemView;
            public int GetPosition(View view) => RecyclerView?.GetChildAdapterPosition(view) ?? -1;
            public virtual void ScrollToPosition(int position) { }
            public void StartSmoothScroll(SmoothScroller scroller) => ScrollToPosition(scroller.TargetPosition);
            public virtual void SmoothScrollToPosition(RecyclerView rv, State state, int position) { }
            public virtual bool CanScrollVertically() => true;
            public virtual bool CanScrollHorizontally() => false;
            public virtual Android.OS.IParcelable OnSaveInstanceState() => null;
            public virtual void OnRestoreInstanceState(Android.OS.IParcelable state) { }
            public virtual void OnLayoutChildren(Recycler recycler, State state) { }
            public virtual int ScrollVerticallyBy(int dy, Recycler recycler, State state) => 0;
            public virtual int ScrollHorizontallyBy(int dx, Recycler recycler, State state) => 0;
            public virtual LayoutParams GenerateDefaultLayoutParams() => new(LayoutParams.WrapContent, LayoutParams.WrapContent);
            public virtual bool SupportsPredictiveItemAnimations() => false;
            public int Width => RecyclerView?.Width ?? 0;
            public int Height => RecyclerView?.Height ?? 0;
            /// <summary>
            /// Padding is fixed at 0 here; AndroidX returns the RecyclerView's padding.
            /// </summary>
            public int PaddingLeft => 0; public int PaddingRight => 0; public int PaddingTop => 0; public int PaddingBottom => 0;
            public void RequestLayout() { }
            public void DetachAndScrapAttachedViews(Recycler r) { }
            public void RemoveAndRecycleAllViews(Recycler r) { }
            public void AddView(View v) { } public void MeasureChildWithMargins(View v, int w, int h) { }
            public int GetDecoratedMeasuredWidth(View v) => v.Width; public int GetDecoratedMeasuredHeight(View v) => v.Height;
            public void LayoutDecoratedWithMargins(View v, int l, int t, int r, int b) { }
            public void OffsetChildrenVertical(int dy) { } public void OffsetChildrenHorizontal(int dx) { }
            public bool AutoMeasureEnabled { get; set; }
            public bool IsAutoMeasureEnabled => AutoMeasureEnabled;
        }
        public interface IParcelableState : Android.OS.IParcelable { }
        public abstract class SmoothScroller : Java.Lang.Object { public int TargetPosition { get; set; } = -1; }
        public class Recycler : Java.Lang.Object { public View GetViewForPosition(int position) => null; public void RecycleView(View v) { } }
        public class State : Java.Lang.Object { public int ItemCount { get; set; } public bool IsPreLayout => false; public bool DidStructureChange() => false; }
        public class RecycledViewPool : Java.Lang.Object { public void SetMaxRecycledViews(int viewType, int max) { } public void Clear() { } }
        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state) { }
            public virtual void OnDraw(Canvas c, RecyclerView parent, State state) { }
            public virtual void OnDrawOver(Canvas c, RecyclerView parent, State state) { }
        }
        public abstract class ItemAnimator : Java.Lang.Object { public long ChangeDuration { get; set; } public long AddDuration { get; set; } public long RemoveDuration { get; set; } public long MoveDuration { get; set; } public bool SupportsChangeAnimations { get; set; } }
        public abstract class OnScrollListener : Java.Lang.Object { public virtual void OnScrolled(RecyclerView rv, int dx, int dy) { } public virtual void OnScrollStateChanged(RecyclerView rv, int state) { } }
        public interface IOnItemTouchListener { }
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { } public LayoutParams(ViewGroup.LayoutParams s) : base(s) { }
            public int ViewAdapterPosition => -1; public int ViewLayoutPosition => -1; public int AbsoluteAdapterPosition => -1; public int BindingAdapterPosition => -1;
        }
        public const int NoPosition = -1, ScrollStateIdle = 0, ScrollStateDragging = 1, HorizontalOrientation = 0, VerticalOrientation = 1;
    }
    public class SimpleItemAnimator : RecyclerView.ItemAnimator { }
    public class LinearSmoothScroller : RecyclerView.SmoothScroller { public LinearSmoothScroller(Context context) { } protected virtual int VerticalSnapPreference => 0; public const int SnapToStart = -1, SnapToEnd = 1, SnapToAny = 0; }
    public class DefaultItemAnimator : SimpleItemAnimator { }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0, Vertical = 1;
        public LinearLayoutManager(Context context) { } public LinearLayoutManager(Context context, int orientation, bool reverse) { Orientation = orientation; ReverseLayout = reverse; }
        /// <summary>
        /// The attributes are ignored, so orientation stays vertical, whereas AndroidX reads it
        /// from the layout attributes.
        /// </summary>
        public LinearLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) { }
        public int Orientation { get; set; } = Vertical;
        public bool ReverseLayout { get; set; }
        public bool StackFromEnd { get; set; }
        /// <summary>
        /// Every item counts as visible because nothing is laid out: with 5 items, the first
        /// visible is 0 and the last is 4.
        /// </summary>
        public int FindFirstVisibleItemPosition() => ItemCount > 0 ? 0 : -1;
        public int FindFirstCompletelyVisibleItemPosition() => FindFirstVisibleItemPosition();
        public int FindLastVisibleItemPosition() => ItemCount - 1;
        public int FindLastCompletelyVisibleItemPosition() => ItemCount - 1;
        public void ScrollToPositionWithOffset(int position, int offset) { }
        public override bool CanScrollVertically() => Orientation == Vertical;
        public override bool CanScrollHorizontally() => Orientation == Horizontal;
        public class SavedState : Java.Lang.Object, RecyclerView.IParcelableState { }
    }
    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverse) : base(context, orientation, reverse) { SpanCount = spanCount; }
        public int SpanCount { get; set; }
        public SpanSizeLookup GetSpanSizeLookup() => lookup;
        public void SetSpanSizeLookup(SpanSizeLookup l) => lookup = l;
        /// <summary>
        /// Null until set; AndroidX starts with a default lookup that gives every item a span of 1.
        /// </summary>
        private SpanSizeLookup lookup;
        public abstract class SpanSizeLookup : Java.Lang.Object { public abstract int GetSpanSize(int position); public virtual int GetSpanIndex(int position, int spanCount) => 0; public bool SpanIndexCacheEnabled { get; set; } public void InvalidateSpanIndexCache() { } }
        public new class LayoutParams : RecyclerView.LayoutParams { public LayoutParams(int w, int h) : base(w, h) { } public LayoutParams(ViewGroup.LayoutParams s) : base(s) { } public int SpanIndex => 0; public int SpanSize => 1; }
    }
    public class StaggeredGridLayoutManager : RecyclerView.LayoutManager { public StaggeredGridLayoutManager(int spanCount, int orientation) { } }
    public class ItemTouchHelper : RecyclerView.ItemDecoration
    {
        public const int Left = 4, Right = 8, Up = 1, Down = 2, Start = 16, End = 32, ActionStateSwipe = 1, ActionStateDrag = 2, ActionStateIdle = 0;
        public ItemTouchHelper(Callback callback) { TouchCallback = callback; }
        public Callback TouchCallback { get; }
        private RecyclerView attached;
        /// <summary>
        /// Only stores the RecyclerView; no touch handling is attached, so swipes happen only
        /// through Swipe.
        /// </summary>
        public void AttachToRecyclerView(RecyclerView rv) => attached = rv;
        public void StartSwipe(RecyclerView.ViewHolder holder) { }
        /// <summary>A swipe of the item at the position in the given direction.</summary>
        public void Swipe(int position, int direction) => TouchCallback.OnSwiped(attached.FindViewHolderForAdapterPosition(position), direction);
        public abstract class Callback : Java.Lang.Object
        {
            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);
            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);
            public virtual void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive) { }
            public virtual void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) { }
            public virtual void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState) { }
            public virtual float GetSwipeThreshold(RecyclerView.ViewHolder viewHolder) => 0.5f;
            public virtual float GetSwipeEscapeVelocity(float defaultValue) => defaultValue;
            public virtual int ConvertToAbsoluteDirection(int flags, int layoutDirection) => flags;
            public virtual bool IsItemViewSwipeEnabled => true;
            public virtual bool IsLongPressDragEnabled => false;
            /// <summary>
            /// Drag flags sit in the low byte and swipe flags in the next. AndroidX instead puts
            /// swipe|drag in the idle byte, swipe flags shifted by 8 and drag flags shifted by 16,
            /// so values differ: drag Up (1) with swipe Left (4) gives 1025 here and 66565 in
            /// AndroidX.
            /// </summary>
            public static int MakeMovementFlags(int dragFlags, int swipeFlags) => dragFlags | (swipeFlags << 8);
        }
        public abstract class SimpleCallback : Callback
        {
            protected SimpleCallback(int dragDirs, int swipeDirs) { DragDirs = dragDirs; SwipeDirs = swipeDirs; }
            public int DragDirs { get; } public int SwipeDirs { get; }
            public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) => MakeMovementFlags(DragDirs, SwipeDirs);
        }
    }
    public class DividerItemDecoration : RecyclerView.ItemDecoration { public const int Vertical = 1, Horizontal = 0; public DividerItemDecoration(Context context, int orientation) { } public void SetDrawable(Android.Graphics.Drawables.Drawable d) { } }
    public class PagerSnapHelper : Java.Lang.Object { public void AttachToRecyclerView(RecyclerView rv) { } }
    public class LinearSnapHelper : Java.Lang.Object { public void AttachToRecyclerView(RecyclerView rv) { } }
    public class DiffUtil { }
    public class ConcatAdapter : RecyclerView.Adapter
    {
        private readonly List<RecyclerView.Adapter> adapters;
        public ConcatAdapter(params RecyclerView.Adapter[] adapters) { this.adapters = adapters.ToList(); }
        public override int ItemCount => adapters.Sum(a => a.ItemCount);
        private (RecyclerView.Adapter, int) Find(int p) { foreach (var a in adapters) { if (p < a.ItemCount) return (a, p); p -= a.ItemCount; } throw new ArgumentOutOfRangeException(); }
        /// <summary>
        /// A type encodes the child adapter's index times 1000 plus its own type, so type 2 of the
        /// second adapter is 1002; AndroidX instead hands out its own ids per child type. Changes
        /// notified on a child adapter don't reach the RecyclerView here, as they do in AndroidX.
        /// </summary>
        public override int GetItemViewType(int position) { var (a, p) = Find(position); return adapters.IndexOf(a) * 1000 + a.GetItemViewType(p); }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) => adapters[viewType / 1000].OnCreateViewHolder(parent, viewType % 1000);
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) { var (a, p) = Find(position); a.OnBindViewHolder(holder, p); }
    }
}
