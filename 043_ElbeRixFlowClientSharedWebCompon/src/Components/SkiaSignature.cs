/*
 * Captures a handwritten signature on a SkiaSharp canvas and keeps it as a bitmap that can be
 * cleared, restored from an image stream, or exported as PNG. Pointer and touch moves become
 * pooled timed points, and every window of four points yields one Bezier segment between the
 * middle two. That segment is sampled into (position, width) pairs on a queue, with faster strokes
 * getting thinner widths. Each paint pass either drains that queue onto both the visible surface
 * and an off-screen canvas over the bitmap, or, after a restore or resize, redraws the whole
 * bitmap scaled to fit. Calls to Invalidate on the captured view are what link input handling to
 * painting.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SkiaSharp;
using SkiaSharp.Views.Blazor;
using System.Collections.Concurrent;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.Signature;

namespace ElbeRix.Flow.Client.SharedWebComponents.Components
{
    public class SkiaSignature : ComponentBase
    {
        private const int MinWidth = 1;
        private const int MaxWidth = 7;
        /// <summary>
        /// Weight of the newest velocity in the running average; the remaining 0.9 goes to the
        /// previous smoothed value.
        /// </summary>
        private const float VelocityFilterWeight = .1f;

        /// <summary>
        /// Sliding window of the latest input points; after each AddPoint call it holds at most
        /// three points.
        /// </summary>
        private readonly List<TimedPoint> _points = new List<TimedPoint>();
        /// <summary>
        /// Sampled stroke positions and widths, filled by AddBezier and emptied by OnPaintSurface.
        /// </summary>
        private readonly ConcurrentQueue<(SKPoint, float)> _drawQueue = new ConcurrentQueue<(SKPoint, float)>();
        private readonly SKPaint _paint = new SKPaint();
        /// <summary>
        /// Pool of TimedPoint instances reused by GetNewPoint; RecyclePoint hands points back to
        /// it.
        /// </summary>
        private readonly List<TimedPoint> _pointsCache = new List<TimedPoint>();
        /// <summary>
        /// Single shared result objects: every call to CalculateCurveControlPoints or to the
        /// curve's Set overwrites them, so callers must read the values they need before the next
        /// call.
        /// </summary>
        private readonly ControlTimedPoints _controlTimedPointsCached = new ControlTimedPoints();
        private readonly CurveBezier _curveBezierCached = new CurveBezier();

        private bool _firstPaint = true;
        private bool _restoreImage = false;
        private SKCanvasView _signatureCanvas;
        private bool _canvasInitialized;
        private bool _painting;
        private SKCanvas _innerCanvas = null;
        /// <summary>
        /// Bitmap holding the drawn signature; null makes the next paint pass allocate a fresh one.
        /// </summary>
        private SKBitmap? _signatureBitmap = null;
        private float _lastVelocity;
        private float _lastWidth;
        private int _lastCanvasWidth = 0;
        private int _lastCanvasHeight = 0;
        /// <summary>
        /// Source bitmap that resizes are scaled from; after a normal drawing pass it is the same
        /// object as _signatureBitmap.
        /// </summary>
        private SKBitmap? _originalSignature = null;

        [Parameter]
        public EventCallback OnEdit { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Renders a single SKCanvasView; the reference capture at the end stores it so
            // ClearCanvas, RestoreSignatureFromStreamAsync and AddBezier can request a repaint.
            builder.OpenComponent<SKCanvasView>(0);
            builder.AddComponentParameter(1, "OnPaintSurface", new Action<SKPaintSurfaceEventArgs>(OnPaintSurface));
            builder.AddComponentParameter(2, "onpointerdown", EventCallback.Factory.Create<PointerEventArgs>(this, new Action<PointerEventArgs>(OnPointerDown)));
            builder.AddComponentParameter(3, "onpointermove", EventCallback.Factory.Create<PointerEventArgs>(this, new Action<PointerEventArgs>(OnPointerMove)));
            builder.AddComponentParameter(4, "onpointerup", EventCallback.Factory.Create<PointerEventArgs>(this, new Action<PointerEventArgs>(OnPointerUp)));
            builder.AddComponentParameter(5, "ontouchstart", EventCallback.Factory.Create<TouchEventArgs>(this, new Action<TouchEventArgs>(OnTouchDown)));
            builder.AddComponentParameter(6, "ontouchmove", EventCallback.Factory.Create<TouchEventArgs>(this, new Action<TouchEventArgs>(OnTouchMove)));
            builder.AddComponentParameter(7, "ontouchend", EventCallback.Factory.Create<TouchEventArgs>(this, new Action<TouchEventArgs>(OnTouchUp)));
            builder.AddComponentParameter(8, "IgnorePixelScaling", true);
            builder.AddComponentParameter(9, "class", "signatureBackground");
            builder.AddComponentReferenceCapture(10, value => _signatureCanvas = (SKCanvasView)value);
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            _paint.IsAntialias = true;
            _paint.StrokeWidth = 1;
            _paint.Color = SKColors.Black;
            _paint.StrokeCap = SKStrokeCap.Round;
            _paint.StrokeJoin = SKStrokeJoin.Round;

            _signatureBitmap = null;
        }

        protected override void OnAfterRender(bool firstRender)
        {
            // OnPaintSurface draws queued points or restored images only once this flag has been
            // set after the first render.
            _canvasInitialized = true;
        }

        // Pointer (Mouse) events
        private bool _isPointer;
        private Tuple<double, double>? _startPointerDown;

        private void OnPointerDown(PointerEventArgs e)
        {
            _isPointer = true;
            // Element-relative start position, which OnTouchMove later uses to bring page
            // coordinates into the same space.
            _startPointerDown = new Tuple<double, double>(e.OffsetX, e.OffsetY);
        }
        private void OnPointerMove(PointerEventArgs e)
        {
            // While a touch is active, points are taken only from OnTouchMove, so pointer moves
            // raised during the touch add nothing.
            if (_isPointer == true && _isTouching == false)
            {
                AddPoint(GetNewPoint((float)e.OffsetX, (float)e.OffsetY));
            }
        }
        private void OnPointerUp(PointerEventArgs e)
        {
            _isPointer = false;
            // Ending the stroke empties the window and the pool, so the next stroke does not join
            // onto this one.
            _points.Clear();
            _pointsCache.Clear();
        }

        // Touch Screen events
        private bool _isTouching;
        private Tuple<double, double>? _startTouchDown;

        private void OnTouchDown(TouchEventArgs e)
        {
            _isTouching = true;
            _startTouchDown = new Tuple<double, double>(e.ChangedTouches[0].PageX, e.ChangedTouches[0].PageY);
        }

        private void OnTouchMove(TouchEventArgs e)
        {
            // Touch drawing needs both start positions, so a touch move with no preceding pointer
            // down adds no point.
            if (_isTouching == true && _startPointerDown != null && _startTouchDown != null)
            {
                // Shifts page coordinates by the gap between the page and offset positions at
                // stroke start. For example, a touch start at page (120,300) and a pointer down at
                // offset (20,100) give a gap of (100,200), so page (150,340) maps to (50,140).
                AddPoint(GetNewPoint(
                    (float)(e.ChangedTouches[0].PageX - (_startTouchDown.Item1 - _startPointerDown.Item1)),
                    (float)(e.ChangedTouches[0].PageY - (_startTouchDown.Item2 - _startPointerDown.Item2)))
                );
            }
        }

        private void OnTouchUp(TouchEventArgs e)
        {
            _isTouching = false;
            _points.Clear();
            _pointsCache.Clear();
            _startPointerDown = null;
            _startTouchDown = null;
        }

        private void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            bool canvasResized = false;
            // A change in surface size marks this pass as a resize, which sends it down the redraw
            // branch below.
            if ((_lastCanvasWidth != e.Info.Width
                || _lastCanvasHeight != e.Info.Height))
            {
                // Update last canvas size
                _lastCanvasWidth = e.Info.Width;
                _lastCanvasHeight = e.Info.Height;
                canvasResized = true;
            }

            // On the first paint, or after ClearCanvas, the surface is cleared; a missing bitmap
            // is then created transparent at the raw surface size, with a canvas to draw into.
            if (_firstPaint || _signatureBitmap is null)
            {
                e.Surface.Canvas.Clear(SKColors.Transparent);
                if (_signatureBitmap is null)
                {
                    _signatureBitmap = new SKBitmap(e.RawInfo.Width, e.RawInfo.Height, isOpaque: false);
                    _originalSignature = _signatureBitmap;
                    _innerCanvas = new SKCanvas(_signatureBitmap);
                }
                _firstPaint = false;
            }

            // Ratio of the off-screen canvas clip size to the raw surface size, used to map input
            // coordinates onto the bitmap; it is 1 while no inner canvas exists.
            var innerCanvasScaleX = _innerCanvas is null ? 1 : _innerCanvas.LocalClipBounds.Width / e.RawInfo.Width;
            var innerCanvasScaleY = _innerCanvas is null ? 1 : _innerCanvas.LocalClipBounds.Height / e.RawInfo.Height;
            var canvasScaleX = e.Surface.Canvas.LocalClipBounds.Width / e.Info.Width;
            var canvasScaleY = e.Surface.Canvas.LocalClipBounds.Height / e.Info.Height;

            if (_painting) return;

            _painting = true;

            // Redraw branch, taken when an image was restored or the surface changed size.
            if (_canvasInitialized
                && (_restoreImage || canvasResized)
                && _signatureBitmap is not null)
            {
                if (canvasResized
                    && _originalSignature is not null)
                {
                    // Scales from _originalSignature rather than from the current bitmap, so
                    // repeated resizes all start from the same source.
                    _signatureBitmap = _originalSignature.Resize(_originalSignature.Info.WithSize(e.RawInfo.Width, e.RawInfo.Height), SKFilterQuality.High);
                }

                e.Surface.Canvas.Clear(SKColors.Transparent);

                SKImage signatureImage = SKImage.FromBitmap(_signatureBitmap);

                using (var paint = new SKPaint())
                {
                    paint.FilterQuality = SKFilterQuality.High;
                    paint.IsAntialias = true;

                    // Calculate the scale to fit within the canvas dimensions
                    float scaleToFit = Math.Min(
                        (float)e.Info.Width / signatureImage.Width,
                        (float)e.Info.Height / signatureImage.Height
                    );

                    // Calculate the translation to center the image within the canvas
                    float translateX = (e.Info.Width - scaleToFit * signatureImage.Width) / 2f;
                    // Example: a 400x200 surface and an 800x200 image give scaleToFit min(0.5, 1)
                    // = 0.5, so the image is drawn at 400x100 with translateX 0 and translateY
                    // (200 - 100) / 2 = 50.
                    float translateY = (e.Info.Height - scaleToFit * signatureImage.Height) / 2f;

                    // Define the destination rectangle for drawing the image
                    SKRect destinationRect = new SKRect(
                        translateX,
                        translateY,
                        translateX + scaleToFit * signatureImage.Width,
                        translateY + scaleToFit * signatureImage.Height
                    );

                    e.Surface.Canvas.DrawImage(signatureImage, destinationRect, paint);

                    e.Surface.Canvas.Flush();

                    // Later strokes go into the restored or resized bitmap instead of the previous
                    // one.
                    _innerCanvas = new SKCanvas(_signatureBitmap);

                    _restoreImage = false;
                }
            }
            else if (_canvasInitialized)
            {
                if (_signatureBitmap is not null)
                {
                    // Makes the bitmap being drawn into the source for the next resize.
                    _originalSignature = _signatureBitmap;
                }

                while (_drawQueue.TryDequeue(out var item))
                {
                    var (point, width) = item;
                    _paint.StrokeWidth = width;

                    // Scale inner canvas (paint cursor) independently
                    var innerPosition = new SKPoint(point.X * innerCanvasScaleX, point.Y * innerCanvasScaleY);

                    // Scale canvas (for view, also paint cursor if bigger canvas) independently
                    var canvasPosition = new SKPoint(point.X * canvasScaleX, point.Y * canvasScaleY);

                    // The surface gets the width divided by the inner X scale, while the bitmap
                    // gets the unscaled width.
                    _paint.StrokeWidth = width / innerCanvasScaleX;
                    e.Surface.Canvas.DrawPoint(
                        canvasPosition,
                        _paint);

                    _paint.StrokeWidth = width;
                    _innerCanvas?.DrawPoint(
                        innerPosition,
                        _paint);

                    // Raised once per dequeued sample, and not awaited.
                    OnEdit.InvokeAsync();
                }

                _innerCanvas?.Flush();
            }
            _painting = false;
        }

        public void ClearCanvas()
        {
            // Emptying the queue drops pending samples, and dropping the bitmap makes the next
            // paint clear the surface and allocate a new one.
            _points.Clear();
            _drawQueue.Clear();

            _signatureBitmap = null;

            _signatureCanvas?.Invalidate();
        }

        public async Task RestoreSignatureFromStreamAsync(Func<Task<Stream>> source)
        {
            await using var stream = await source();
            // The decoded bitmap replaces the current one; _restoreImage makes the next paint draw
            // it scaled and centred, and later strokes are then drawn into it.
            _signatureBitmap = SKBitmap.Decode(stream);
            _restoreImage = true;
            _signatureCanvas?.Invalidate();
        }

        public Stream GetCanvasAsStream()
        {
            // Nothing has been drawn since start or since ClearCanvas, so there is nothing to
            // export.
            if (_signatureBitmap is null)
            {
                return Stream.Null;
            }

            // Create SKBitmap
            var compatibleBitmap = new SKBitmap(_signatureBitmap.Width, _signatureBitmap.Height, isOpaque: false);

            // The transparent bitmap is drawn over a white fill, so the PNG has a white background
            // instead of transparency.
            using (var imageCanvas = new SKCanvas(compatibleBitmap))
            {
                imageCanvas.Clear(SKColors.White);

                imageCanvas.DrawBitmap(_signatureBitmap, 0, 0);

                imageCanvas.Flush();

                return compatibleBitmap.Encode(SKEncodedImageFormat.Png, 100).AsStream();
            }
        }

        private TimedPoint GetNewPoint(float x, float y)
        {
            TimedPoint item;
            var cacheCount = _pointsCache.Count;
            // Takes the most recently pooled point, and creates one only when the pool is empty.
            if (cacheCount == 0)
            {
                // If cache is empty, create a new item
                item = new TimedPoint();
            }
            else
            {
                // Otherwise get the last item from the cache
                item = _pointsCache[cacheCount - 1];
                // and remove it from the cache
                _pointsCache.RemoveAt(cacheCount - 1);
            }
            return item.Set(x,y);
        }

        private void RecyclePoint(TimedPoint point)
        {
            _pointsCache.Add(point);
        }

        private void AddPoint(TimedPoint point)
        {
            _points.Add(point);

            var pointsCount = _points.Count;

            // To reduce the initial lag make it work with 3 points
            // by copying the first point.
            if (pointsCount == 1)
            {
                var firstPoint = _points[0];
                // With the duplicated first point, the third AddPoint call of a stroke already
                // fills the window to four points and draws the first segment.
                _points.Add(GetNewPoint(firstPoint.X, firstPoint.Y));
                pointsCount++;
            }

            // With points p0..p3, the segment runs from p1 to p2. Its inner control points come
            // from the triples (p0,p1,p2) and (p1,p2,p3), and the unused control point of each
            // pair returns to the pool.
            if (_points.Count > 3)
            {
                var lastPoint = _points[3];
                var controlPoints = CalculateCurveControlPoints(_points[0], _points[1], _points[2]);
                var controlPoint2 = controlPoints.ControlPointTwo;
                // ControlPointTwo is read before the second call because that call overwrites the
                // shared result object.
                RecyclePoint(controlPoints.ControlPointOne);

                controlPoints = CalculateCurveControlPoints(_points[1], _points[2], lastPoint);
                var controlPoint3 = controlPoints.ControlPointOne;
                RecyclePoint(controlPoints.ControlPointTwo);

                var curve = _curveBezierCached.Set(_points[1], controlPoint2, controlPoint3, _points[2]);

                var startPoint = curve.StartPoint;
                var endPoint = curve.EndPoint;

                var velocity = (float)endPoint.VelocityFrom(startPoint);
                // A NaN velocity is treated as zero so it cannot spread through the running
                // average.
                velocity = float.IsNaN(velocity) ? 0.0f : velocity;

                // Example: a raw velocity of 5 after a previous value of 0 gives 0.5, and
                // StrokeWidth then returns 7 / 1.5, about 4.67.
                velocity = VelocityFilterWeight * velocity + (1 - VelocityFilterWeight) * _lastVelocity;

                var newWidth = StrokeWidth(velocity);

                // Draw in opposite direction might lead to different resulting image
                AddBezier(curve, _lastWidth, newWidth);
                // _lastWidth starts at zero, so the first segment after construction begins from
                // width 0.
                _lastVelocity = velocity;
                _lastWidth = newWidth;

                // Remove the first element from the list, so that we only keep the last 4 points
                var firstPoint = _points[0];
                RecyclePoint(firstPoint);
                // Dropping p0 leaves three points, so each later AddPoint call draws exactly one
                // segment.
                _points.Remove(firstPoint);

                RecyclePoint(controlPoint2);
                RecyclePoint(controlPoint3);
            }
        }

        private void AddBezier(CurveBezier curve, float startWidth, float endWidth)       
        {
            var widthDelta = endWidth - startWidth;
            // Takes one sample per whole unit of curve length. For example, a length of 10.7 gives
            // 10 samples at t = 0, 0.1, …, 0.9; t = 1 is left out because the next segment starts
            // there. A length under 1 enqueues nothing and skips the repaint.
            var drawSteps = (float)Math.Floor(curve.Length());

            for (int i = 0; i < drawSteps; i++)
            {
                // Calculate the Bezier (x, y) coordinate for this step.
                var t = i / drawSteps;
                var tt = t * t;
                var ttt = tt * t;
                var u = 1 - t;
                var uu = u * u;
                var uuu = uu * u;

                // Cubic Bezier weights: (1-t)³, 3(1-t)²t, 3(1-t)t² and t³ applied to start, the
                // two control points, and end.
                var x = uuu * curve.StartPoint.X;
                x += 3 * uu * t * curve.ControlPointOne.X;
                x += 3 * u * tt * curve.ControlPointTwo.X;
                x += ttt * curve.EndPoint.X;

                var y = uuu * curve.StartPoint.Y;
                y += 3 * uu * t * curve.ControlPointOne.Y;
                y += 3 * u * tt * curve.ControlPointTwo.Y;
                y += ttt * curve.EndPoint.Y;

                // Width follows t cubed, so it stays close to startWidth for most of the segment:
                // going from 2 to 6, t = 0.5 gives 2.5.
                var width = startWidth + ttt * widthDelta;
                _drawQueue.Enqueue((new SKPoint(x, y), width));
            }

            if (drawSteps > 0)
            {
                _signatureCanvas?.Invalidate();
            }
        }

        private ControlTimedPoints CalculateCurveControlPoints(TimedPoint s1, TimedPoint s2, TimedPoint s3)
        {
            // Builds control points so that the curve passes through s2. For example, s1 (0,0), s2
            // (2,0) and s3 (2,2) give midpoints (1,0) and (2,1), k = 0.5 and cm (1.5,0.5). The
            // shift is then (0.5,-0.5), so the control points are (1.5,-0.5) and (2.5,0.5).
            var dx1 = s1.X - s2.X;
            var dy1 = s1.Y - s2.Y;
            var dx2 = s2.X - s3.X;
            var dy2 = s2.Y - s3.Y;

            var m1 = new { x = (s1.X + s2.X) / 2f, y = (s1.Y + s2.Y) / 2f };
            var m2 = new { x = (s2.X + s3.X) / 2f, y = (s2.Y + s3.Y) / 2f };

            var l1 = (float)Math.Sqrt(dx1 * dx1 + dy1 * dy1);
            var l2 = (float)Math.Sqrt(dx2 * dx2 + dy2 * dy2);

            var dxm = m1.x - m2.x;
            var dym = m1.y - m2.y;
            var k = l2 / (l1 + l2);
            // k is NaN only when both segment lengths are zero, as with three identical points.
            if (float.IsNaN(k)) k = 0.0f;
            var cm = new { x = m2.x + dxm * k, y = m2.y + dym * k };

            // Moving both midpoints by the offset from cm to s2 keeps the tangent direction and
            // makes the curve pass through s2.
            var tx = s2.X - cm.x;
            var ty = s2.Y - cm.y;

            return _controlTimedPointsCached.Set(
                GetNewPoint(m1.x + tx, m1.y + ty),
                GetNewPoint(m2.x + tx, m2.y + ty)
            );
        }

        private float StrokeWidth(float velocity)
        {
            // Width is 7 / (velocity + 1), never below 1: velocity 0 gives 7, 1 gives 3.5, and 6
            // or more gives 1.
            return (float)Math.Max((MaxWidth / (velocity + 1)), MinWidth);
        }
    }
}
