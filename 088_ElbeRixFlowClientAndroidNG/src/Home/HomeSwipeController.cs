/*
 * Lets home list rows be swiped left to reveal SwipeButtons drawn behind them, and routes later
 * touches on the RecyclerView to those buttons. ItemTouchHelper calls decide which rows may swipe
 * and report swipes, while OnChildDraw draws each row's buttons and stops the row once they are
 * fully shown. Per-row state is keyed by local positions, which the delegates from SetAdapterInfo
 * map to and from adapter positions. _swipedPosition marks the one open row, and closing goes
 * through _recoverQueue, NotifyItemChanged and _resets.
 */
namespace ElbeRix.Flow.Client.Android.NG.Home
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using global::Android.Graphics;
    using global::Android.Views;
    using AndroidX.RecyclerView.Widget;
    using ElbeRix.Flow.Client.Presenter.Shared;

    public class HomeSwipeController : ItemTouchHelper.Callback, View.IOnTouchListener
    {
        private readonly Func<RecyclerView> _getRecyclerView;
        private readonly Func<int, IEnumerable<SwipeButton>> _swipeButtons;
        private Func<int, bool> _isItemSwipeable;

        /// <summary>
        /// Buttons per local position, built on the first left drag and reused until the row
        /// settles closed or the cache is cleared.
        /// </summary>
        private readonly Dictionary<int, List<SwipeButton>> _buttonsBuffer;
        /// <summary>
        /// Local positions waiting to be redrawn closed; AddToQueue keeps each one at most once.
        /// </summary>
        private readonly Queue<int> _recoverQueue;
        /// <summary>
        /// Positions being closed. OnChildDraw draws their buttons from the row's measured offset
        /// instead of dX until the row is back, then drops both entries.
        /// </summary>
        private readonly List<int> _resets;

        /// <summary>
        /// -1 means no row is open.
        /// </summary>
        private int _swipedPosition = -1;
        private Func<int, int> _getAdapterLocalPosition;
        private Func<int, int> _getAdapterActualPosition;

        public HomeSwipeController(Func<RecyclerView> getRecyclerView, Func<int, IEnumerable<SwipeButton>> swipeButtons, ISubscribable menuToggledListener)
        {
            _getRecyclerView = getRecyclerView;
            // The recycler view is fetched here, so it must exist when the controller is built.
            _getRecyclerView().SetOnTouchListener(this);

            _swipeButtons = swipeButtons;

            _buttonsBuffer = new Dictionary<int, List<SwipeButton>>();
            _recoverQueue = new Queue<int>();
            _resets = new List<int>();

            // A menu toggle drops cached buttons and pending resets but keeps _swipedPosition and
            // the queue.
            menuToggledListener.Subscribe(() =>
            {
                _resets.Clear();
                _buttonsBuffer.Clear();
            });
        }

        private void AddToQueue(int pos)
        {
            if (!_recoverQueue.Contains(pos))
            {
                _recoverQueue.Enqueue(pos);
            }
        }

        /// <summary>
        /// Must be called before the helper consults the controller, because the position delegates
        /// are null until then. All per-row state is dropped because old positions no longer apply.
        /// </summary>
        public void SetAdapterInfo(Func<int, bool> isItemSwipeable, Func<int, int> getAdapterLocalPosition, Func<int, int> getAdapterActualPosition)
        {
            _getAdapterLocalPosition = getAdapterLocalPosition;
            _getAdapterActualPosition = getAdapterActualPosition;
            _isItemSwipeable = isItemSwipeable;

            _recoverQueue.Clear();
            _resets.Clear();
            _buttonsBuffer.Clear();
            _swipedPosition = -1;
        }

        public override int GetMovementFlags(RecyclerView view, RecyclerView.ViewHolder viewHolder)
        {
            int position = _getAdapterLocalPosition(viewHolder.AdapterPosition);

            // A negative mapped position gets no movement flags.
            if (position < 0)
            {
                return MakeMovementFlags(0, 0);
            }

            if (_isItemSwipeable(position))
            {
                // Swipeable rows may only move left, and no row may be dragged.
                return MakeMovementFlags(0, ItemTouchHelper.Left);
            }

            return MakeMovementFlags(0, 0);
        }

        public override bool OnMove(RecyclerView view, RecyclerView.ViewHolder p1, RecyclerView.ViewHolder p2)
        {
            return false;
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int p1)
        {
            int position = _getAdapterLocalPosition(viewHolder.AdapterPosition);

            if (position < 0)
            {
                    return;
            }

            // Swiping a different row queues the previously open one to close; when none was open,
            // -1 is queued and RecoverSwipedItem skips it. Example: with row 2 open and row 5
            // swiped, row 2 is redrawn closed and row 5 becomes the open row.
            if (_swipedPosition != position)
            {
                AddToQueue(_swipedPosition);
            }

            _swipedPosition = position;

            RecoverSwipedItem(_getRecyclerView.Invoke());
        }

        /// <summary>
        /// Always returns false, so the RecyclerView still handles the event. Only the open row's
        /// vertical band is tested. An Up there clicks its buttons and closes the row, a Down or
        /// Move there updates the button hotspots, and any of these outside the band closes the
        /// row.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        { 
            if (_swipedPosition < 0)
                return false;

            var point = new System.Drawing.Point((int)e.RawX, (int)e.RawY);
            // If the open row has scrolled off, the view holder is null and the rect stays
            // empty, so the touch closes the row.
            var swipedViewHolder = _getRecyclerView().FindViewHolderForAdapterPosition(_getAdapterActualPosition(_swipedPosition));
            Rect rect = new Rect();
            swipedViewHolder?.ItemView.GetGlobalVisibleRect(rect);

            if (e.Action == MotionEventActions.Down || e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Move)
            {
                if (rect.Top < point.Y && rect.Bottom > point.Y)
                {
                    if (_buttonsBuffer.ContainsKey(_swipedPosition) && e.Action == MotionEventActions.Up)
                    {
                        _buttonsBuffer[_swipedPosition].ForEach(button => button.HandleClick(e));

                        AddToQueue(_swipedPosition);
                        _swipedPosition = -1;
                        RecoverSwipedItem(_getRecyclerView.Invoke());
                    }
                    else if (_buttonsBuffer.TryGetValue(_swipedPosition, out List<SwipeButton> value))
                    {
                        value.ForEach(button => button.HandleHotspot(e));

                        swipedViewHolder.ItemView.RequestLayout();
                    }
                }
                else
                {
                    AddToQueue(_swipedPosition);
                    _swipedPosition = -1;
                    RecoverSwipedItem(_getRecyclerView.Invoke());
                }
            }

            return false;
        }

        public override void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
        {
            float dXForChanges = dX;
            int pos = _getAdapterLocalPosition(viewHolder.AdapterPosition);

            int[] buttonLocationOnScreen = new int[2];
            viewHolder.ItemView.GetLocationInWindow(buttonLocationOnScreen);
            int[] recyclerViewLocationOnScreen = new int[2];
            _getRecyclerView().GetLocationInWindow(recyclerViewLocationOnScreen);
            // dyOffset places the buttons vertically on the canvas; dxOffset tells how far a
            // closing row still sits to the left.
            int dxOffset = buttonLocationOnScreen[0] - recyclerViewLocationOnScreen[0];
            int dyOffset = buttonLocationOnScreen[1] - recyclerViewLocationOnScreen[1];

            if (dX < 0 && pos >= 0 && !_resets.Contains(pos))
            {
                var buff = new List<SwipeButton>();
                if (!_buttonsBuffer.ContainsKey(pos))
                {
                    InstantiateSwipeButton(buff, pos);
                    _buttonsBuffer.Add(pos, buff);
                }
                else
                {
                    buff = _buttonsBuffer[pos];
                }

                // Clamping stops the row at the buttons' total width: with buttons of 100 and 150,
                // a dX of -400 becomes -250, while -50 stays.
                dXForChanges = System.Math.Max(-GetIntrinsicWidth(buff), dX);

                DrawButtons(c, buff, viewHolder.ItemView, dXForChanges, dyOffset);
            }
            else if (_buttonsBuffer.ContainsKey(pos) && _resets.Contains(pos) && dxOffset < 0)
            {
                List<SwipeButton> buttons = _buttonsBuffer[pos];
                dXForChanges = System.Math.Max(-GetIntrinsicWidth(buttons), dxOffset);
                DrawButtons(c, buttons, viewHolder.ItemView, dXForChanges, dyOffset);
            }
            else if(_buttonsBuffer.ContainsKey(pos) || _resets.Contains(pos))
            {
                // Remove it.
                _buttonsBuffer.Remove(pos);
                _resets.Remove(pos);
            }

            base.OnChildDraw(c, recyclerView, viewHolder, dXForChanges, dY, actionState, isCurrentlyActive);
        }

        private void DrawButtons(Canvas canvas, List<SwipeButton> buff, View itemView, float dX, int dy)
        {
            int right = itemView.Right;

            foreach (SwipeButton button in buff)
            {
                // Each button takes a share of |dX| in proportion to its intrinsic width. Widths
                // 100 and 150 with a dX of -125 give 50 and 75, laid out right to left from the
                // row's right edge.
                float width = button.IntrinsicWidth / GetIntrinsicWidth(buff) * System.Math.Abs(dX);
                float left = right - width;
                button.OnDraw(canvas, new RectF(left, dy, right, dy + itemView.Height));
                right = (int)left;
            }
        }

        /// <summary>
        /// Each queued non-negative position is redrawn through the adapter and added to _resets,
        /// so OnChildDraw keeps drawing its buttons while the row closes.
        /// </summary>
        private void RecoverSwipedItem(RecyclerView recyclerView)
        {
            while (_recoverQueue.Count != 0)
            {
                int pos = _recoverQueue.Dequeue();
                if (pos >= 0)
                {
                    recyclerView.GetAdapter().NotifyItemChanged(_getAdapterActualPosition(pos));
                    _resets.Add(pos);
                }
            }
        }

        private void InstantiateSwipeButton(List<SwipeButton> buttons, int pos)
        {
            // Reversed because DrawButtons lays buttons out from the right, so the provider's
            // first button ends up leftmost.
            buttons.AddRange(_swipeButtons(pos).Reverse());
        }

        private float GetIntrinsicWidth(List<SwipeButton> buff)
        {
            float intrinsicWidth = 0;

            foreach (SwipeButton button in buff)
            {
                intrinsicWidth += button.IntrinsicWidth;
            }

            return intrinsicWidth;
        }
    }
}
