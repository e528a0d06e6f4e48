using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using ElbeRix.Flow.Client.Android.NG.Shared;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Signature.Fullscreen.Pad
{
    /// <summary>
    /// The surface a signature is drawn on with a finger: each touch from down to up is a stroke.
    /// The strokes live in the memory cache; the signature is saved as a PNG of the pad's size.
    /// </summary>
    public class SignaturePad : View
    {
        private readonly Paint _paint = new Paint { AntiAlias = true, StrokeWidth = 4, Color = Color.Black };
        /// <summary>
        /// Inject replaces this cache; until then, strokes go to this private instance.
        /// </summary>
        private SignatureMemoryCache _cache = new SignatureMemoryCache();
        private IOnSignedListener _listener;

        public SignaturePad(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            ViewInjector.Instance.Inject(this);
        }

        public void Inject(SignatureMemoryCache cache) => _cache = cache;

        public void SetOnSignedListener(IOnSignedListener listener) => _listener = listener;

        /// <summary>
        /// True when no stroke holds a point. Each touch-down adds a stroke that already has its
        /// first point, so any touch at all makes the pad non-empty.
        /// </summary>
        public bool IsEmpty => !_cache.Strokes.Any(s => s.Count > 0);

        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    _cache.Strokes.Add(new List<PointF> { new PointF(e.GetX(), e.GetY()) });
                    _listener?.OnStartSigning();
                    break;
                case MotionEventActions.Move:
                    // LastOrDefault with ?. turns a move into a no-op when no stroke exists, for
                    // example after Clear in the middle of a gesture.
                    _cache.Strokes.LastOrDefault()?.Add(new PointF(e.GetX(), e.GetY()));
                    break;
                case MotionEventActions.Up:
                    _cache.Strokes.LastOrDefault()?.Add(new PointF(e.GetX(), e.GetY()));
                    _listener?.OnSigned();
                    break;
            }

            Invalidate();
            // Returning true claims the gesture, so Android keeps delivering the move and up
            // events of this touch.
            return true;
        }

        protected override void OnDraw(Canvas canvas)
        {
            _paint.SetStyle(Paint.Style.Stroke);
            foreach (var stroke in _cache.Strokes)
            {
                // Starting at 1 joins each point to the one before it. A tap gives two points,
                // down and up, so it draws one very short line; a stroke with a single point draws
                // nothing.
                for (var i = 1; i < stroke.Count; i++)
                {
                    canvas.DrawLine(stroke[i - 1].X, stroke[i - 1].Y, stroke[i].X, stroke[i].Y, _paint);
                }
            }
        }

        public void Clear()
        {
            _cache.Clear();
            Invalidate();
            _listener?.OnClear();
        }

        public Bitmap GetSignatureBitmap()
        {
            // Width and Height come from the laid-out view, so the pad must have a non-zero size
            // before it is exported.
            var bitmap = Bitmap.CreateBitmap(Width, Height, Bitmap.Config.Argb8888);
            bitmap.EraseColor(Color.White);
            Draw(new Canvas(bitmap));
            return bitmap;
        }

        public Stream GetSignaturePng()
        {
            var stream = new MemoryStream();
            GetSignatureBitmap().Compress(Bitmap.CompressFormat.Png, 100, stream);
            stream.Position = 0;
            return stream;
        }
    }
}
