/*
 * Draws a speech-bubble container: an MvvmCross linear layout whose background is a rounded box
 * outline with an optional arrow on one edge. The box is filled by enabled and pressed state, with
 * an optional tinted header strip and a border. Arrow settings are stored per edge and drive both
 * the padding, which keeps content clear of the arrow, and the outline Path. The Path is built
 * lazily in OnDraw from the current size and is discarded after each draw, on a size change and on
 * every arrow change. Touches on a clickable bubble go through a GestureDetector whose listener
 * turns press and tap into a highlight that OnDraw renders.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ElbeRix.Flow.Client.Android.Helpers;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    class BubbleLayout : MvxLinearLayout
    {
        /// <summary>
        /// Direction for the arrow
        /// Default = Left
        /// </summary>
        public enum ArrowDirection
        {
            /// <summary>
            /// Value 0, which the constructor gets when the arrowDirection attribute is absent.
            /// </summary>
            Left,
            Right,
            Up,
            Down
        };

        /// <summary>
        /// Type of arrow
        /// Default = None
        /// </summary>
        public enum ArrowType
        {
            /// <summary>
            /// Value 0, the result when the arrowType attribute is absent; an edge with None is
            /// drawn straight.
            /// </summary>
            None,
            /// <summary>
            /// The tip points into the box, arrowHeight inside the edge, and adds no padding.
            /// </summary>
            Incoming,
            /// <summary>
            /// The tip sticks out of the box; on the north, south and west edges the box is pushed
            /// inward by arrowHeight to make room for it.
            /// </summary>
            Outgoing
        }

        /// <summary>
        /// The enabled and disabled colours are also read directly by OnDraw for the fill.
        /// </summary>
        private static readonly Color enabledBackgroundColor = Color.White;
        private static readonly Color disabledBackgroundColor = Color.ParseColor("#eaeaea");
        private static readonly Color pressedBackgroundColor = Color.LightBlue;
        /// <summary>
        /// Shadow colour shared by the enabled and pressed paints.
        /// </summary>
        private static readonly Color ShadowLayerColor = Color.ParseColor("#44000000");

        /// <summary>
        /// These static paints are shared by every BubbleLayout instance; their style, antialiasing
        /// and shadow are set once in the static constructor.
        /// </summary>
        private static readonly Paint enabledBackgroundPaint = new Paint { Color = enabledBackgroundColor };
        private static readonly Paint disabledBackgroundPaint = new Paint { Color = disabledBackgroundColor };
        private static readonly Paint pressedBackgroundPaint = new Paint { Color = pressedBackgroundColor };

        /// <summary>
        /// Border stroke drawn over the fill at the end of OnDraw.
        /// </summary>
        private static readonly Paint borderPaint = new Paint() { Color = Color.ParseColor("#bbbaba"), StrokeWidth = 1.5f, AntiAlias = true };

        /// <summary>
        /// Runs once before the type is first used. Only the enabled and pressed paints get a
        /// shadow layer (radius 4, offset 1,1), and the border paint is switched to stroke so only
        /// the outline is painted.
        /// </summary>
        static BubbleLayout()
        {
            enabledBackgroundPaint.SetStyle(Paint.Style.Fill);
            enabledBackgroundPaint.AntiAlias = true;
            enabledBackgroundPaint.SetShadowLayer(4f, 1f, 1f, ShadowLayerColor);

            disabledBackgroundPaint.SetStyle(Paint.Style.Fill);
            disabledBackgroundPaint.AntiAlias = true;

            pressedBackgroundPaint.SetStyle(Paint.Style.Fill);
            pressedBackgroundPaint.AntiAlias = true;
            pressedBackgroundPaint.SetShadowLayer(4f, 1f, 1f, ShadowLayerColor);

            borderPaint.SetStyle(Paint.Style.Stroke);
        }

        /// <summary>
        /// Arrow and box geometry, used as raw pixel coordinates in SetPadding and CreateOutline
        /// with no dp conversion. arrowWidth is the length of the arrow's base along the edge;
        /// arrowHeight is how far it reaches across the edge.
        /// </summary>
        private readonly int arrowWidth = 24;
        private readonly int arrowHeight = 12;
        /// <summary>
        /// boxMargin keeps the outline off the view's edges; cornerSize is the reach of each
        /// rounded corner's quadratic curve.
        /// </summary>
        private readonly int boxMargin = 2;
        private readonly int cornerSize = 6;

        /// <summary>
        /// Offset, type and direction mirror the last arrow set through a SetXxxArrow method; the
        /// per-edge objects further down hold what is actually drawn.
        /// </summary>
        private float arrowOffset;
        private ArrowType arrowType;
        /// <summary>
        /// This initializer is overwritten in the constructor by the arrowDirection attribute,
        /// which defaults to Left.
        /// </summary>
        private ArrowDirection arrowDirection = ArrowDirection.Down;
        /// <summary>
        /// Set while the gesture listener reports a held press. OnDraw paints the pressed colour
        /// when this flag or the framework's Pressed flag is true.
        /// </summary>
        private bool touchDown = false;
        private GestureDetector gestureDetector;
        /// <summary>
        /// Cached outline; null means OnDraw must rebuild it before painting.
        /// </summary>
        private Path outline;

        /// <summary>
        /// Reports two things to the layout: when a press has been held long enough to show
        /// feedback, and, on a single tap, whether that feedback was already shown.
        /// </summary>
        private class BubbleViewGestureListener : GestureDetector.SimpleOnGestureListener
        {
            private bool hasShownPress = false;
            private System.Action onShowPressAction;
            private System.Action<bool> onTapAction;

            public BubbleViewGestureListener(System.Action onShowPress, System.Action<bool> onTap)
            {
                this.onShowPressAction = onShowPress;
                this.onTapAction = onTap;
            }

            /// <summary>
            /// Starts a new gesture by clearing the shown-press flag, and reports the down event as
            /// handled.
            /// </summary>
            public override bool OnDown(MotionEvent e)
            {
                hasShownPress = false;
                return true;
            }

            /// <summary>
            /// Called by the detector when a down is held briefly without moving; the layout turns
            /// on its pressed highlight.
            /// </summary>
            public override void OnShowPress(MotionEvent e)
            {
                hasShownPress = true;
                onShowPressAction();
            }

            /// <summary>
            /// Passes whether the highlight was already shown. The layout then either clears the
            /// highlight or, for a quick tap, calls FlashAsIfPressed.
            /// </summary>
            public override bool OnSingleTapUp(MotionEvent e)
            {
                onTapAction(hasShownPress);
                return true;
            }

        }

        /// <summary>
        /// Falls back to a plain MvxAdapterWithChangedEvent when no adapter is passed. Order
        /// matters: the gesture detector is created first and padding is set for the all-None arrow
        /// state. Then the styled attributes choose direction and type, and UpdateArrow applies
        /// them, which sets padding again.
        /// </summary>
        public BubbleLayout(Context context, IAttributeSet attrs, IMvxAdapterWithChangedEvent adapter) : base(context, attrs, adapter ?? new MvxAdapterWithChangedEvent(context))
        {
            var gestureListener = new BubbleViewGestureListener(new System.Action(
                () => {
                    IndicatePressed(true);
                }
                ), new System.Action<bool>(
                    (bool didShowPress) => {
                        if (didShowPress)
                        {
                            IndicatePressed(false);
                        }
                        else
                        {
                            FlashAsIfPressed();
                        }
                    })
                );
            gestureDetector = new GestureDetector(context, gestureListener);

            SetPadding();

            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.BubbleLayout);

            // The attribute integers are cast straight to the enums, so they must match
            // declaration order: direction 0 Left, 1 Right, 2 Up, 3 Down; type 0 None, 1 Incoming,
            // 2 Outgoing.
            arrowDirection = (ArrowDirection)(a.GetInt(Resource.Styleable.BubbleLayout_arrowDirection, 0));
            arrowType = (ArrowType)a.GetInt(Resource.Styleable.BubbleLayout_arrowType, 0);

            // With no attributes this ends in SetWestArrow(None, 0), which draws no arrow.
            UpdateArrow();
        }

        /// <summary>
        /// Inflation constructor; passing null makes the other constructor create its default
        /// adapter.
        /// </summary>
        public BubbleLayout(Context context, IAttributeSet attrs) : this(context, attrs, null)
        {
            
        }

        protected override void OnFinishInflate()
        {
            // Vertical stacking, drawing enabled (layouts otherwise skip OnDraw) and a minimum
            // height from DpToPx(30f) are set before the base class finishes inflation.
            Orientation = Orientation.Vertical;
            SetWillNotDraw(false);
            SetMinimumHeight(this.DpToPx(30f));

            base.OnFinishInflate();
        }

        /// <summary>
        /// Arrow direction/slide
        /// </summary>
        public ArrowDirection ADirection
        {
            get
            {
                return arrowDirection;
            }
            set
            {
                // Clears the arrow on all four edges first, because each SetXxxArrow touches only
                // its own edge; without this, a change of direction would leave the old edge's
                // arrow drawn. AOffset and AType do not clear anything; they re-apply to the
                // current edge.
                northEdgeArrow.ArrowType = eastEdgeArrow.ArrowType = southEdgeArrow.ArrowType = westEdgeArrow.ArrowType = ArrowType.None;
                arrowDirection = value;
                UpdateArrow();
            }
        }

        /// <summary>
        /// The offset of the arrow.
        /// -1 = center
        /// </summary>
        public float AOffset
        {
            get
            {
                return arrowOffset;
            }
            set
            {
                // The offset is a pixel coordinate along the edge: from the left for north and
                // south arrows, from the top for east and west. Any value of 0 or less, including
                // -1, centres the arrow.
                arrowOffset = value;
                UpdateArrow();
            }
        }

        /// <summary>
        /// Arrow type
        /// </summary>
        public ArrowType AType
        {
            get
            {
                return arrowType;
            }
            set
            {
                arrowType = value;
                UpdateArrow();
            }
        }

        //set the arrow to the default position
        private void UpdateArrow()
        {
            // Routes the stored type and offset to the edge for the current direction. Each
            // SetXxxArrow writes direction, type and offset back, so these fields stay in step.
            if (arrowDirection == ArrowDirection.Left)
                SetWestArrow(arrowType, arrowOffset);
            else if (arrowDirection == ArrowDirection.Up)
                SetNorthArrow(arrowType, arrowOffset);
            else if (arrowDirection == ArrowDirection.Right)
                SetEastArrow(arrowType, arrowOffset);
            else if (arrowDirection == ArrowDirection.Down)
                SetSouthArrow(arrowType, arrowOffset);
        }

        #region setArrows

        /// <summary>
        /// Updates the north edge, recomputes padding for the new arrow, drops the cached outline
        /// and schedules a redraw, then records Up as the current direction. Only this edge
        /// changes; arrows already set on other edges stay as they were.
        /// </summary>
        public void SetNorthArrow(ArrowType arrowType, float offset)
        {
            northEdgeArrow.ArrowType = arrowType;
            northEdgeArrow.Offset = offset;
            SetPadding();
            InvalidateOutline();
            Invalidate();

            arrowDirection = ArrowDirection.Up;
            this.arrowType = arrowType;
            this.arrowOffset = offset;
        }

        /// <summary>
        /// Same sequence for the east edge. An east arrow never changes padding, because the right
        /// side always reserves arrowHeight.
        /// </summary>
        public void SetEastArrow(ArrowType arrowType, float offset)
        {
            eastEdgeArrow.ArrowType = arrowType;
            eastEdgeArrow.Offset = offset;
            SetPadding();
            InvalidateOutline();
            Invalidate();

            arrowDirection = ArrowDirection.Right;
            this.arrowType = arrowType;
            this.arrowOffset = offset;
        }

        /// <summary>
        /// Same sequence for the south edge; an outgoing south arrow adds arrowHeight to the bottom
        /// padding.
        /// </summary>
        public void SetSouthArrow(ArrowType arrowType, float offset)
        {
            southEdgeArrow.ArrowType = arrowType;
            southEdgeArrow.Offset = offset;
            SetPadding();
            InvalidateOutline();
            Invalidate();

            arrowDirection = ArrowDirection.Down;
            this.arrowType = arrowType;
            this.arrowOffset = offset;
        }

        /// <summary>
        /// Same sequence for the west edge; an outgoing west arrow adds arrowHeight to the left
        /// padding.
        /// </summary>
        public void SetWestArrow(ArrowType arrowType, float offset)
        {
            westEdgeArrow.ArrowType = arrowType;
            westEdgeArrow.Offset = offset;
            SetPadding();
            InvalidateOutline();
            Invalidate();

            arrowDirection = ArrowDirection.Left;
            this.arrowType = arrowType;
            this.arrowOffset = offset;
        }

        #endregion

        /// <summary>
        /// Raised after every size change with null event args, so subscribers get only the sender.
        /// </summary>
        public event System.EventHandler SizeChanged;

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            if (this.SizeChanged != null)
                this.SizeChanged(this, null);

            // The outline is built from Width and Height, so a new size must force a rebuild.
            InvalidateOutline();
        }

        private void FlashAsIfPressed()
        {
        }
        /// <summary>
        /// Stores the highlight state and redraws; OnDraw reads touchDown.
        /// </summary>
        private void IndicatePressed(bool pressed)
        {
            touchDown = pressed;
            Invalidate();
        }


        /// <summary>
        /// Optional header strip painted inside the bubble; a height of 0, the default, turns it
        /// off.
        /// </summary>
        private int headerAreaHeight;
        private Paint headerAreaPaint;
        private bool headerIsHorizontal;

        /// <summary>
        /// Only stores the values and does not call Invalidate, so the strip appears on the next
        /// draw. A positive height needs a non-null paint, because OnDraw uses it.
        /// </summary>
        public void SetHeaderArea(Paint paint, int height, bool isHorizontal = false)
        {
            headerAreaPaint = paint;
            headerAreaHeight = height;
            headerIsHorizontal = isHorizontal;
        }

        protected virtual Paint GetBackgroundPaint(bool enabled)
        {
            return enabled ? enabledBackgroundPaint : disabledBackgroundPaint;
        }

        protected override void OnDraw(Canvas canvas)
        {
            // Built here from the current Width, Height and edge arrows.
            if (outline == null)
            {
                CreateOutline();
            }

            Color backgroundColor;
            // The pressed state wins over the enabled state, so a pressed disabled bubble is still
            // light blue.
            if (Pressed || touchDown)
            {
                backgroundColor = Color.LightBlue;
            }
            else
            {
                backgroundColor = Enabled ? enabledBackgroundColor : disabledBackgroundColor;
            }

            // A fresh fill paint is made for each draw and disposed by the using block; it has no
            // shadow layer.
            using (var enabledPaint = new Paint { Color = backgroundColor })
            {
                enabledPaint.SetStyle(Paint.Style.Fill);
                canvas.DrawPath(outline, enabledPaint);
            }

            // The header is clipped to the outline so it follows the rounded corners and the
            // arrow. When horizontal, it is a strip headerAreaHeight wide down the left side;
            // otherwise a strip that tall across the top. Save and Restore keep the clip to this
            // block.
            if (headerAreaHeight > 0)
            {
                //make view's path clip
                canvas.Save();
                canvas.ClipPath(outline);
                headerAreaPaint.SetStyle(Paint.Style.Fill);
                if (headerIsHorizontal)
                    canvas.DrawRect(new Rect(0, 0, headerAreaHeight, Height), headerAreaPaint);
                else
                    canvas.DrawRect(new Rect(0, 0, Width, headerAreaHeight), headerAreaPaint);
                canvas.Restore();
            }

            // The border is drawn last so it sits on top of both the fill and the header.
            canvas.DrawPath(outline, borderPaint);

            // Discards the path after each draw, so every OnDraw rebuilds it from the current
            // state.
            InvalidateOutline();
        }

        protected override void OnFocusChanged(bool gainFocus, [GeneratedEnum] FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            base.OnFocusChanged(gainFocus, direction, previouslyFocusedRect);
        }

        #region BubbleLayout

        /// <summary>
        /// Arrow state for one edge; a type of None means the edge is straight.
        /// </summary>
        private class EdgeArrowType
        {
            public ArrowType ArrowType;
            public float Offset;
        }

        /// <summary>
        /// One object per edge; each starts with None and offset 0.
        /// </summary>
        private EdgeArrowType northEdgeArrow = new EdgeArrowType();
        private EdgeArrowType eastEdgeArrow = new EdgeArrowType();
        private EdgeArrowType southEdgeArrow = new EdgeArrowType();
        private EdgeArrowType westEdgeArrow = new EdgeArrowType();

        /// <summary>
        /// Frees the native Path and clears the cache; does nothing when no path is cached.
        /// </summary>
        private void InvalidateOutline()
        {
            if (outline != null)
            {
                outline.Dispose();
                outline = null;
            }
        }

        /// <summary>
        /// The right padding always reserves arrowHeight, whatever the direction. Extra top or
        /// bottom padding is added only for outgoing north or south arrows, and extra left padding
        /// only for an outgoing west arrow. With no arrow: 10, 10,
        /// 22, 10.
        /// </summary>
        private void SetPadding()
        {
            // Worked example with an outgoing north arrow: top = 8 + 2 + 12 = 22, and the other
            // sides match the no-arrow case.
            var left = 8 + boxMargin;
            var top = 8 + boxMargin;
            var right = 8 + boxMargin + arrowHeight;
            var bottom = 8 + boxMargin;

            var topExtra = 0;
            var bottomEctra = 0;
            var leftExtra = 0;

            // Incoming arrows reach inside the box but add no padding.
            if (northEdgeArrow.ArrowType == ArrowType.Outgoing)
                topExtra = arrowHeight;
            if (southEdgeArrow.ArrowType == ArrowType.Outgoing)
                bottomEctra += arrowHeight;
            if (westEdgeArrow.ArrowType == ArrowType.Outgoing)
                leftExtra = arrowHeight;

            SetPadding(left + leftExtra, top + topExtra, right, bottom + bottomEctra);
        }

        #endregion

        /// <summary>
        /// Releases the cached native Path before the base class disposes the view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (outline != null)
            {
                outline.Dispose();
                outline = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Traces the shape clockwise from the top-left corner. Outgoing north, south and west arrows
        /// push the box inward by arrowHeight so the tip stays inside the view. The right side is
        /// always inset by arrowHeight, leaving room for an east arrow. Incoming arrows point into
        /// the box.
        /// </summary>
        private void CreateOutline()
        {
            // Uses the same extras as SetPadding, so the box edge lines up with the padded
            // content.
            var topExtra = 0;
            var bottomEctra = 0;
            var leftExtra = 0;

            if (northEdgeArrow.ArrowType == ArrowType.Outgoing)
                topExtra = arrowHeight;
            if (southEdgeArrow.ArrowType == ArrowType.Outgoing)
                bottomEctra += arrowHeight;
            if (westEdgeArrow.ArrowType == ArrowType.Outgoing)
                leftExtra = arrowHeight;


            outline = new Path();
            // Starts on the left side just below the top-left corner. Each QuadTo rounds a corner,
            // with its control point at the box's corner.
            outline.MoveTo(boxMargin + leftExtra, boxMargin + cornerSize + topExtra);
            outline.QuadTo(
                boxMargin + leftExtra, boxMargin + topExtra,
                boxMargin + leftExtra + cornerSize, boxMargin + topExtra);

            //north arrow
            if (northEdgeArrow.ArrowType != ArrowType.None)
            {
                // An offset above 0 is an absolute x; otherwise the centre, Width / 2 with integer
                // division. Example with Width 200, outgoing, offset 0: base at (88,14), tip at
                // (100,2), base at (112,14), since boxMargin + topExtra = 14 and arrowWidth / 2 =
                // 12.
                float centerX = northEdgeArrow.Offset > 0 ? northEdgeArrow.Offset : Width / 2;

                outline.LineTo((centerX - arrowWidth / 2), boxMargin + topExtra);
                // An incoming north tip with no extra top inset lands at y = 12 + 2 = 14, pointing
                // down into the box.
                if (northEdgeArrow.ArrowType == ArrowType.Outgoing)
                    outline.LineTo((centerX), (boxMargin));
                else
                    outline.LineTo((centerX), arrowHeight + boxMargin + topExtra);
                outline.LineTo((centerX + arrowWidth / 2), boxMargin + topExtra);
            }

            // The top edge ends cornerSize before the right side, which is always at Width -
            // (boxMargin + arrowHeight) whatever the arrow settings.
            outline.LineTo(
                Width - (boxMargin + cornerSize + arrowHeight),
                boxMargin + topExtra);
            outline.QuadTo(
                Width - (boxMargin + arrowHeight),
                boxMargin + topExtra,
                Width - (boxMargin + arrowHeight),
                boxMargin + cornerSize + topExtra);

            //east arrow
            if (eastEdgeArrow.ArrowType != ArrowType.None)
            {
                // The east arrow is traced top to bottom. An outgoing tip reaches Width -
                // boxMargin, into the reserved strip; an incoming tip sits arrowHeight inside the
                // right side, at Width - 26.
                float centerY = eastEdgeArrow.Offset > 0 ? eastEdgeArrow.Offset : Height / 2;

                outline.LineTo(Width - (boxMargin + arrowHeight), centerY - arrowWidth / 2);
                if (eastEdgeArrow.ArrowType == ArrowType.Outgoing)
                    outline.LineTo(Width - boxMargin, centerY);
                else
                    outline.LineTo(Width - (boxMargin + arrowHeight + arrowHeight), centerY);
                outline.LineTo(Width - (boxMargin + arrowHeight), centerY + arrowWidth / 2);
            }

            // The right side runs down to the bottom corner, which is raised by arrowHeight when
            // the south arrow is outgoing.
            outline.LineTo(Width - (boxMargin + arrowHeight), Height - (boxMargin + bottomEctra + cornerSize));
            outline.QuadTo(
                Width - (boxMargin + arrowHeight), Height - (boxMargin + bottomEctra),
                Width - (boxMargin + cornerSize + arrowHeight), Height - (boxMargin + bottomEctra));

            //south arrow
            if (southEdgeArrow.ArrowType != ArrowType.None)
            {
                // The bottom edge runs right to left, so the south arrow starts at centerX + 12
                // and ends at centerX - 12. An outgoing tip reaches Height - boxMargin.
                float centerX = southEdgeArrow.Offset > 0 ? southEdgeArrow.Offset : Width / 2;

                outline.LineTo(centerX + arrowWidth / 2, Height - (boxMargin + bottomEctra));
                if (southEdgeArrow.ArrowType == ArrowType.Outgoing)
                    outline.LineTo(centerX, Height - boxMargin);
                else
                    outline.LineTo(centerX, Height - (boxMargin + arrowHeight + bottomEctra));
                outline.LineTo(centerX - arrowWidth / 2, Height - (boxMargin + bottomEctra));
            }

            outline.LineTo(boxMargin + leftExtra + cornerSize, Height - (boxMargin + bottomEctra));
            outline.QuadTo(
                boxMargin + leftExtra, Height - (boxMargin + bottomEctra),
                boxMargin + leftExtra, Height - (boxMargin + bottomEctra + cornerSize));

            //west arrow
            if (westEdgeArrow.ArrowType != ArrowType.None)
            {
                // The left side runs bottom to top. An outgoing tip reaches x = boxMargin; an
                // incoming tip reaches x = boxMargin + arrowHeight.
                float centerY = westEdgeArrow.Offset > 0 ? westEdgeArrow.Offset : Height / 2;

                outline.LineTo(boxMargin + leftExtra, centerY + arrowWidth / 2);
                if (westEdgeArrow.ArrowType == ArrowType.Outgoing)
                    outline.LineTo(boxMargin, centerY);
                else
                    outline.LineTo(boxMargin + arrowHeight, centerY);
                outline.LineTo(boxMargin + leftExtra, centerY - arrowWidth / 2);
            }

            // Closes back at the start point below the top-left corner.
            outline.LineTo(boxMargin + leftExtra, boxMargin + cornerSize + topExtra);
            outline.Close();
        }

        //override it to make ondown calls all the time
        public override bool OnTouchEvent(MotionEvent e)
        {
            // Only clickable bubbles feed the gesture detector and show a highlight.
            if (Clickable)
            {
                gestureDetector.OnTouchEvent(e);
                // Release, cancel or a touch outside always clears the highlight, which covers
                // gestures that end without a tap.
                if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel || e.Action == MotionEventActions.Outside)
                {
                    IndicatePressed(false);
                }
            }
            // The base handler runs in every case, so normal click handling still happens.
            return base.OnTouchEvent(e);
        }
    }
}
