/*
 * Gives RecyclerView rows a swipe-left menu. The ItemTouchHelper callbacks allow swiping only on
 * rows the adapter marks swipeable. OnChildDraw paints each row's SwipeButtons behind it and
 * clamps the slide to their total width, so a swiped row stays open. Touches on the RecyclerView
 * are watched as well: a release inside the open row's band clicks the button under the finger,
 * and a touch outside closes the row. Closing queues the position, notifies the adapter and marks
 * it in _resets so the return animation still draws its buttons, with positions converted through
 * the delegates from SetAdapterInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;
using static AndroidX.RecyclerView.Widget.ItemTouchHelper;

namespace ElbeRix.Flow.Client.Android.MVP.Home
{
    public class HomeSwipeController : Callback, View.IOnTouchListener
    {
        private readonly Func<RecyclerView> _getRecyclerView;
        private readonly Func<int, IEnumerable<SwipeButton>> _swipeButtons;
        /// <summary>
        /// Buttons per local position. They are built on the first left-swipe draw and reused until
        /// the row settles or the menu toggles.
        /// </summary>
        private readonly Dictionary<int, List<SwipeButton>> _buttonsBuffer;

        /// <summary>
        /// Positions waiting to be closed. AddToQueue keeps each position in the queue at most
        /// once.
        /// </summary>
        private readonly Queue<int> _recoverQueue;
        private Func<int, bool> _isItemSwipeable;
        /// <summary>
        /// Positions animating back to rest. OnChildDraw keeps drawing their buttons while x is
        /// still negative, then drops them.
        /// </summary>
        private readonly List<int> _resets;

        private Func<int, int> _getAdapterLocalPosition;
        private Func<int, int> _getAdapterActualPosition;
        /// <summary>
        /// Local position of the row currently held open, or -1 when none is open.
        /// </summary>
        private int _swipedPosition = -1;

        public HomeSwipeController(Func<RecyclerView> getRecyclerView,
            Func<int, IEnumerable<SwipeButton>> swipeButtons,
            ISubscribable menuToggledListener)
        {
            _getRecyclerView = getRecyclerView;
            // Calls the getter at once to register for raw touches, so it must already return the
            // view.
            _getRecyclerView().SetOnTouchListener(this);
            _swipeButtons = swipeButtons;

            _buttonsBuffer = new Dictionary<int, List<SwipeButton>>();
            _recoverQueue = new Queue<int>();
            _resets = new List<int>();

            // A menu toggle discards cached buttons and reset marks, so buttons are rebuilt on the
            // next swipe.
            menuToggledListener.Subscribe(() =>
            {
                _resets.Clear();
                _buttonsBuffer.Clear();
            });
        }

        private void AddToQueue(int pos)
        {
            if (!_recoverQueue.Contains(pos))
                _recoverQueue.Enqueue(pos);
        }

        /// <summary>
        /// Must run before ItemTouchHelper queries flags or draws, since those paths call these
        /// delegates. It also drops all swipe state, because old positions no longer match.
        /// </summary>
        public void SetAdapterInfo(Func<int, bool> isItemSwipeable, 
            Func<int, int> getAdapterLocalPosition,
            Func<int, int> getAdapterActualPosition)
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
            var localPosition = _getAdapterLocalPosition(viewHolder.AdapterPosition);

            // A negative local position means the row is outside the swipeable list, so it cannot
            // move.
            if (localPosition < 0)
                return MakeMovementFlags(0, 0);

            // 4 is ItemTouchHelper's LEFT flag. No drag directions are granted, matching OnMove
            // always returning false.
            return _isItemSwipeable(localPosition)
                ? MakeMovementFlags(0, 4)
                : MakeMovementFlags(0, 0);
        }

        public override bool OnMove(RecyclerView view, RecyclerView.ViewHolder p1, RecyclerView.ViewHolder p2)
            => false;

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int p1)
        {
            var localPosition = _getAdapterLocalPosition(viewHolder.AdapterPosition);
            if (localPosition < 0)
                return;

            // Swiping a different row queues the previously open one for closing. With no row
            // open, -1 is queued, and RecoverSwipedItem skips it.
            if (_swipedPosition != localPosition)
                AddToQueue(_swipedPosition);

            _swipedPosition = localPosition;
            RecoverSwipedItem(_getRecyclerView());
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            // With no row open, touches pass through untouched.
            if (_swipedPosition < 0) return false;
            var point = new Point((int)e.RawX, (int)e.RawY);
            var swipeViewHolder = _getRecyclerView().FindViewHolderForAdapterPosition(_getAdapterActualPosition(_swipedPosition));
            // The open row may be scrolled off screen; then no holder exists and the touch is
            // ignored.
            if (swipeViewHolder == null) return false;

            var swipedItemRect = new Rect();
            swipeViewHolder.ItemView.GetGlobalVisibleRect(swipedItemRect);

            if (e.Action == MotionEventActions.Down || e.Action == MotionEventActions.Up ||
                e.Action == MotionEventActions.Move)
            {
                // Only the vertical band is checked, comparing raw screen coordinates with the
                // row's global visible rect.
                if (swipedItemRect.Top < point.Y && swipedItemRect.Bottom > point.Y)
                {
                    // On release, each button tests its own drawn region and fires if hit, then
                    // the row is closed.
                    if (_buttonsBuffer.ContainsKey(_swipedPosition) && e.Action == MotionEventActions.Up)
                    {
                        _buttonsBuffer[_swipedPosition].ForEach(button => button.HandleClick(e));
                        AddToQueue(_swipedPosition);
                        _swipedPosition = -1;
                        RecoverSwipedItem(_getRecyclerView());
                    }
                    else if (_buttonsBuffer.ContainsKey(_swipedPosition))
                    {
                        // On down or move, buttons under the finger switch to their hold colour,
                        // and RequestLayout triggers the redraw.
                        _buttonsBuffer[_swipedPosition].ForEach(button => button.HandleHotspot(e));
                        swipeViewHolder.ItemView.RequestLayout();
                    }
                }
                else
                {
                    AddToQueue(_swipedPosition);
                    _swipedPosition = -1;
                    RecoverSwipedItem(_getRecyclerView());
                }
            }

            // Always returns false so ItemTouchHelper and RecyclerView scrolling still receive the
            // event.
            return false;
        }

        public override void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState,
            bool isCurrentlyActive)
        {
            // _dX is handed to the base draw, so clamping it also limits how far the row view
            // translates.
            var _dX = dX;
            var localPosition = _getAdapterLocalPosition(viewHolder.AdapterPosition);
            var itemPosition = new int[2];
            viewHolder.ItemView.GetLocationInWindow(itemPosition);
            var recyclerViewPosition = new int[2];
            _getRecyclerView().GetLocationInWindow(recyclerViewPosition);
            // x and y give the row's current offset inside the RecyclerView. During a reset
            // animation, x is the remaining left translation.
            var x = itemPosition[0] - recyclerViewPosition[0];
            var y = itemPosition[1] - recyclerViewPosition[1];

            if (dX < 0 && localPosition >= 0 && !_resets.Contains(localPosition))
            {
                var buffer = new List<SwipeButton>();
                if (!_buttonsBuffer.ContainsKey(localPosition))
                {
                    InstantiateSwipeButton(buffer, localPosition);
                    _buttonsBuffer.Add(localPosition, buffer);
                }
                else
                {
                    buffer = _buttonsBuffer[localPosition];
                }

                // Example: buttons of 120 and 180 px total 300, so a dX of -450 is held at -300
                // and the row rests with every button exposed.
                _dX = Math.Max(-GetIntrinsicWidth(buffer), dX);
                DrawButtons(c, buffer, viewHolder.ItemView, _dX, y);
            }
            else if (_buttonsBuffer.ContainsKey(localPosition) && _resets.Contains(localPosition) && x < 0)
            {
                var buffer = _buttonsBuffer[localPosition];
                _dX = Math.Max(-GetIntrinsicWidth(buffer), x);
                DrawButtons(c, buffer, viewHolder.ItemView, _dX, y);
            }
            else if (_buttonsBuffer.ContainsKey(localPosition) || _resets.Contains(localPosition))
            {
                _buttonsBuffer.Remove(localPosition);
                _resets.Remove(localPosition);
            }

            base.OnChildDraw(c, recyclerView, viewHolder, _dX, dY, actionState, isCurrentlyActive);
        }

        private void DrawButtons(Canvas canvas, List<SwipeButton> buff, View itemView, float dX, int dy)
        {
            // Lays the buttons right to left from the row's right edge, each taking a share of
            // |dX| proportional to its intrinsic width. Example: widths 100 and 200 with dX -150
            // give 50 and 100 px.
            var right = itemView.Right;
            foreach (var button in buff)
            {
                var width = (float)button.IntrinsicWidth / GetIntrinsicWidth(buff) * Math.Abs(dX);
                float left = right - width;

                button.OnDraw(canvas, new RectF(left, dy, right, dy + itemView.Height));
                right = (int)left;
            }
        }
        
        private void RecoverSwipedItem(RecyclerView recyclerView)
        {
            // NotifyItemChanged makes the row redraw at rest. Adding the position to _resets lets
            // OnChildDraw keep drawing its buttons while it returns.
            while (_recoverQueue.Count != 0)
            {
                var removePos = _recoverQueue.Dequeue();

                if (removePos < 0)
                    continue;

                recyclerView.GetAdapter().NotifyItemChanged(_getAdapterActualPosition(removePos));
                _resets.Add(removePos);
            }
        }

        private void InstantiateSwipeButton(List<SwipeButton> buttons, int pos) 
            => buttons.AddRange(_swipeButtons(pos).Reverse());

        private float GetIntrinsicWidth(List<SwipeButton> buff)
        {
            var result = 0f;
            foreach (var button in buff)
                result += button.IntrinsicWidth;
            return result;
        }
    }

    /// <summary>
    /// One swipe-menu button. It measures its width from bold label text plus padding, paints a
    /// coloured block with a white icon above the label, and keeps the drawn rect for hit testing.
    /// </summary>
    public class SwipeButton : IDisposable
    {
        public float IntrinsicWidth { get; }
        private RectF _buttonClickRegion;
        private bool _holding;
        private readonly Context _context;
        private readonly string _text;
        private readonly int _color;
        private readonly int _holdColor;
        private readonly int _resId;
        private readonly float HorizontalPadding;
        private readonly Action _clickListener;
        private readonly Paint _paint;

        public SwipeButton(Context context, string text, int color, int holdColor, int resId,
            Action clickListener)
        {
            var displayMetrics = context.Resources.DisplayMetrics;
            // Padding is in raw pixels: 25 below density 2, otherwise 50. IntrinsicWidth is the
            // label width plus this padding on each side.
            HorizontalPadding = displayMetrics.Density < 2 ? 25 : 50;

            _context = context;
            _text = text;
            _color = color;
            _holdColor = holdColor;
            _resId = resId;
            _clickListener = clickListener;
            _paint = new Paint();

            IntrinsicWidth = (SetTextData(_paint).Width() + (2 * HorizontalPadding));
        }

        public void OnDraw(Canvas c, RectF rect)
        {
            // DrawRect must come before SetTextData, which resets the paint colour to white for
            // the label.
            _paint.Color = new Color(_holding ? _holdColor : _color);
            c.DrawRect(rect, _paint);

            var textRect = SetTextData(_paint);
            var iBitmap = ContextCompat.GetDrawable(_context, _resId).ToBitMap(
                Color.White.ToSome(), (int)_context.Resources.DisplayMetrics.ScaledDensity * 24);

            // The icon is centred horizontally and offset vertically by (height - 2 × icon height)
            // / 1.75. Example: a 200 px rect and 48 px icon give about 59 px, with the label
            // baseline below the icon.
            var iconWidth = (rect.Width() - iBitmap.Width) / 2;
            var iconHeight = (rect.Height() - (iBitmap.Height * 2)) / 1.75f;
            c.DrawText(_text, rect.Left + (rect.Width() / 2), 
                rect.Top + _context.DpToPx(2) + iconHeight + textRect.Height() + iBitmap.Height, _paint);
            c.DrawBitmap(iBitmap, rect.Left + iconWidth, rect.Top + iconHeight, null);
            
            // Saved for HandleClick and HandleHotspot. It is null until the first draw, so earlier
            // touches are ignored.
            _buttonClickRegion = rect;
        }

        /// <summary>
        /// Sets up the shared paint for the label and returns its bounds, used for the width at
        /// construction and for placement when drawing.
        /// </summary>
        private Rect SetTextData(Paint paint)
        {
            var rect = new Rect();
            paint.Color = Color.White;
            paint.TextSize = _context.Resources.DisplayMetrics.ScaledDensity * 14;
            paint.TextAlign = Paint.Align.Center;
            paint.SetTypeface(Typeface.DefaultBold);
            paint.GetTextBounds(_text, 0, _text.Length, rect);
            return rect;
        }

        public void HandleClick(MotionEvent e)
        {
            // Any release ends the hold state, whether or not it hit this button.
            _holding = false;

            if (_buttonClickRegion != null &&
                _buttonClickRegion.Contains(e.GetX(), e.GetY()))
                _clickListener();
        }

        public void HandleHotspot(MotionEvent e)
        {
            if (_buttonClickRegion != null &&
                _buttonClickRegion.Contains(e.GetX(), e.GetY()))
                _holding = true;
        }

        public void Dispose()
        {
            _buttonClickRegion?.Dispose();
            _paint?.Dispose();
        }
    }
}
