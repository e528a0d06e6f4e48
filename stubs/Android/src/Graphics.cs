// Stand-in for Android.Graphics: colours, bitmaps (their size and pixels only; nothing is rendered),
// a canvas that draws nowhere, paints, shapes and drawables.
using System;
using Android.Content;

namespace Android.Graphics
{
    public struct Color
    {
        private readonly uint argb;
        public Color(int argb) { this.argb = (uint)argb; }
        public Color(uint argb) { this.argb = argb; }
        public Color(byte r, byte g, byte b) : this(r, g, b, (byte)255) { }
        public Color(byte r, byte g, byte b, byte a) { argb = (uint)(a << 24 | r << 16 | g << 8 | b); }
        public Color(int r, int g, int b) : this((byte)r, (byte)g, (byte)b) { }
        public Color(int r, int g, int b, int a) : this((byte)r, (byte)g, (byte)b, (byte)a) { }
        public byte A => (byte)(argb >> 24); public byte R => (byte)(argb >> 16); public byte G => (byte)(argb >> 8); public byte B => (byte)argb;
        public int ToArgb() => (int)argb;
        public static implicit operator int(Color c) => (int)c.argb;
        public static implicit operator Color(int argb) => new(argb);
        public static bool operator ==(Color a, Color b) => a.argb == b.argb;
        public static bool operator !=(Color a, Color b) => a.argb != b.argb;
        public override bool Equals(object obj) => obj is Color c && c.argb == argb;
        public override int GetHashCode() => (int)argb;
        public override string ToString() => $"#{argb:X8}";
        public static Color ParseColor(string text) => new(Content.Res.Resources.ParseColor(text));
        public static Color Argb(int a, int r, int g, int b) => new Color(r, g, b, a);
        public static Color Rgb(int r, int g, int b) => new Color(r, g, b);
        public static int GetAlphaComponent(int c) => (byte)(c >> 24); public static int GetRedComponent(int c) => (byte)(c >> 16);
        public static int GetGreenComponent(int c) => (byte)(c >> 8); public static int GetBlueComponent(int c) => (byte)c;
        /// <summary>
        /// Leaves hsv untouched, and HSVToColor below always gives black. Android converts between
        /// the two.
        /// </summary>
        public static void ColorToHSV(Color c, float[] hsv) { }
        public static Color HSVToColor(float[] hsv) => Black;
        public static Color White => new(0xffffffffu); public static Color Black => new(0xff000000u); public static Color Transparent => new(0u);
        public static Color Gray => new(0xff888888u); public static Color DimGray => new(0xff696969u); public static Color LightGray => new(0xffccccccu);
        public static Color DarkGray => new(0xff444444u); public static Color Red => new(0xffff0000u); public static Color Green => new(0xff00ff00u); public static Color LightGreen => new(0xff90ee90u);
        public static Color Blue => new(0xff0000ffu); public static Color LightBlue => new(0xffadd8e6u); public static Color Yellow => new(0xffffff00u);
        public static Color Orange => new(0xffffa500u);
    }

    public class Bitmap : Java.Lang.Object
    {
        private readonly int[] pixels;
        /// <summary>
        /// A size of zero or less gives an empty pixel array. Android's CreateBitmap throws for a
        /// width or height of zero or less.
        /// </summary>
        private Bitmap(int width, int height) { Width = width; Height = height; pixels = new int[Math.Max(0, width * height)]; }
        public int Width { get; } public int Height { get; }
        public int ByteCount => Width * Height * 4;
        public int AllocationByteCount => ByteCount;
        public bool IsRecycled { get; private set; }
        public Config GetConfig() => Config.Argb8888;
        public void Recycle() => IsRecycled = true;
        /// <summary>
        /// Nothing checks x against Width, so an x past the row end reads the next row. Android
        /// throws for coordinates out of range.
        /// </summary>
        public int GetPixel(int x, int y) => pixels[y * Width + x];
        public void SetPixel(int x, int y, int color) => pixels[y * Width + x] = color;
        public void EraseColor(int color) => Array.Fill(pixels, color);
        public static Bitmap CreateBitmap(int width, int height, Config config) => new(width, height);
        /// <summary>
        /// These copies, crops and scales return a blank bitmap of the new size with no source
        /// pixels copied. Android copies or resamples the source.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height) => new(width, height);
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter) => new(width, height);
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new(dstWidth, dstHeight);
        public Bitmap Copy(Config config, bool isMutable) => new(Width, Height);
        /// <summary>Writes the bitmap as a small PNG-like header with its size, then its pixels (nothing is compressed).</summary>
        public System.Threading.Tasks.Task<bool> CompressAsync(CompressFormat format, int quality, System.IO.Stream stream) => System.Threading.Tasks.Task.FromResult(Compress(format, quality, stream));
        public bool Compress(CompressFormat format, int quality, System.IO.Stream stream)
        {
            var w = new System.IO.BinaryWriter(stream);
            // Format and quality are ignored. The output is a four-byte mark, the width and
            // height, then the raw pixels, which Read below takes back; Android writes a real
            // compressed image.
            w.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }); w.Write(Width); w.Write(Height);
            foreach (var p in pixels) w.Write(p);
            w.Flush();
            return true;
        }
        internal static Bitmap Read(System.IO.Stream stream)
        {
            var r = new System.IO.BinaryReader(stream);
            var head = r.ReadBytes(4);
            // Only the second byte and the stream length are checked, so the stream must be
            // seekable. Anything else gives a 1×1 bitmap where Android's decoders return null. If
            // the stream is shorter than the header plus ByteCount, the pixels stay zero.
            if (head.Length == 4 && head[1] == 'P' && stream.Length >= 12)
            {
                var bitmap = new Bitmap(r.ReadInt32(), r.ReadInt32());
                if (stream.Length >= 12 + bitmap.ByteCount) for (var i = 0; i < bitmap.pixels.Length; i++) bitmap.pixels[i] = r.ReadInt32();
                return bitmap;
            }
            return new Bitmap(1, 1);
        }
        public sealed class Config : Java.Lang.Object { public static readonly Config Argb8888 = new(), Rgb565 = new(), Alpha8 = new(); }
        public sealed class CompressFormat : Java.Lang.Object { public static readonly CompressFormat Png = new(), Jpeg = new(), Webp = new(); }
    }
    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object { public bool InJustDecodeBounds { get; set; } public int InSampleSize { get; set; } public int OutWidth { get; set; } public int OutHeight { get; set; } public Bitmap.Config InPreferredConfig { get; set; } public bool InMutable { get; set; } public string OutMimeType { get; set; } }
        /// <summary>
        /// InSampleSize is ignored and OutMimeType is never set, unlike Android.
        /// </summary>
        private static Bitmap Decode(System.IO.Stream s, Options o) { if (s == null) return null; var b = Bitmap.Read(s); if (o != null) { o.OutWidth = b.Width; o.OutHeight = b.Height; } return o?.InJustDecodeBounds == true ? null : b; }
        public static Bitmap DecodeStream(System.IO.Stream s) => Decode(s, null);
        public static Bitmap DecodeStream(System.IO.Stream s, Rect outPadding, Options o) => Decode(s, o);
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => Decode(new System.IO.MemoryStream(data, offset, length), null);
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options o) => Decode(new System.IO.MemoryStream(data, offset, length), o);
        public static System.Threading.Tasks.Task<Bitmap> DecodeByteArrayAsync(byte[] data, int offset, int length, Options o) => System.Threading.Tasks.Task.FromResult(DecodeByteArray(data, offset, length, o));
        public static Bitmap DecodeFile(string path) => Decode(System.IO.File.OpenRead(path), null);
        public static Bitmap DecodeFile(string path, Options o) => Decode(System.IO.File.OpenRead(path), o);
        /// <summary>
        /// Always a blank 1×1 bitmap, whatever the id.
        /// </summary>
        public static Bitmap DecodeResource(Content.Res.Resources res, int id) => Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888);
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas() { } public Canvas(Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
        public int Width => Bitmap?.Width ?? 0; public int Height => Bitmap?.Height ?? 0;
        public void DrawColor(Color color) { } public void DrawColor(Color color, PorterDuff.Mode mode) { }
        public void DrawRect(Rect r, Paint p) { } public void DrawRect(RectF r, Paint p) { } public void DrawRect(float l, float t, float r, float b, Paint p) { }
        public void DrawRoundRect(RectF r, float rx, float ry, Paint p) { } public void DrawRoundRect(float l, float t, float r, float b, float rx, float ry, Paint p) { }
        public void DrawCircle(float cx, float cy, float radius, Paint p) { }
        public void DrawLine(float x1, float y1, float x2, float y2, Paint p) { }
        public void DrawPath(Path path, Paint p) { }
        public void DrawText(string text, float x, float y, Paint p) { }
        public void DrawBitmap(Bitmap b, float l, float t, Paint p) { } public void DrawBitmap(Bitmap b, Rect src, Rect dst, Paint p) { } public void DrawBitmap(Bitmap b, Rect src, RectF dst, Paint p) { } public void DrawBitmap(Bitmap b, Matrix m, Paint p) { }
        public void DrawArc(RectF oval, float start, float sweep, bool useCenter, Paint p) { }
        public void DrawOval(RectF oval, Paint p) { }
        /// <summary>
        /// Always returns 1, and Restore does nothing. Android returns the growing save count and
        /// restores the saved matrix and clip.
        /// </summary>
        public int Save() => 1; public void Restore() { } public void RestoreToCount(int count) { }
        public void Translate(float dx, float dy) { } public void Scale(float sx, float sy) { } public void Rotate(float degrees) { }
        public bool ClipRect(Rect r) => true; public bool ClipRect(RectF r) => true; public bool ClipRect(float l, float t, float r, float b) => true; public bool ClipPath(Path p) => true;
        public bool GetClipBounds(Rect r) => true;
    }
    public partial class Paint : Java.Lang.Object
    {
        /// <summary>
        /// The copy takes only Color and TextSize. Android copies every attribute.
        /// </summary>
        public Paint() { } public Paint(PaintFlags flags) { } public Paint(Paint other) { Color = other.Color; TextSize = other.TextSize; }
        public Color Color { get; set; }
        public PaintFlags Flags { get; set; }
        /// <summary>
        /// Alpha is kept apart from Color. In Android, setting the alpha changes the colour's alpha
        /// byte.
        /// </summary>
        public int Alpha { get; set; } = 255;
        public float TextSize { get; set; } = 14;
        public float StrokeWidth { get; set; }
        public bool AntiAlias { get; set; }
        public bool Dither { get; set; }
        public Typeface Typeface { get; set; }
        public Cap StrokeCap { get; set; }
        public Join StrokeJoin { get; set; }
        public Align TextAlign { get; set; }
        public Shader Shader { get; set; }
        public void SetStyle(Style style) { }
        public void SetTypeface(Typeface typeface) => Typeface = typeface;
        public ColorFilter ColorFilter { get; set; }
        public void SetColorFilter(ColorFilter filter) => ColorFilter = filter;
        public Xfermode Xfermode { get; set; }
        public void SetXfermode(Xfermode mode) => Xfermode = mode;
        public void SetShadowLayer(float radius, float dx, float dy, Color color) { }
        public void SetPathEffect(PathEffect effect) { }
        /// <summary>
        /// An estimate of 0.55 × TextSize per character, so "abc" at 14 gives 23.1. Android
        /// measures the real glyphs.
        /// </summary>
        public float MeasureText(string text) => (text?.Length ?? 0) * TextSize * 0.55f;
        public float MeasureText(char[] text, int index, int count) => count * TextSize * 0.55f;
        /// <summary>
        /// Top is 0 and the height is TextSize. Android's bounds are relative to the baseline, so
        /// their top is negative.
        /// </summary>
        public void GetTextBounds(string text, int start, int end, Rect bounds) => bounds.Set(0, 0, (int)MeasureText(text[start..end]), (int)TextSize);
        public float Ascent() => -TextSize * 0.8f; public float Descent() => TextSize * 0.2f;
        public FontMetrics GetFontMetrics() => new() { Ascent = Ascent(), Descent = Descent(), Top = Ascent(), Bottom = Descent() };
        public FontMetricsInt GetFontMetricsInt() => new() { Ascent = (int)Ascent(), Descent = (int)Descent() };
        public class FontMetrics : Java.Lang.Object { public float Ascent; public float Descent; public float Top; public float Bottom; public float Leading; }
        public class FontMetricsInt : Java.Lang.Object { public int Ascent; public int Descent; public int Top; public int Bottom; public int Leading; }
        public sealed class Style : Java.Lang.Object { public static readonly Style Fill = new(), Stroke = new(), FillAndStroke = new(); }
        public sealed class Cap : Java.Lang.Object { public static readonly Cap Round = new(), Butt = new(), Square = new(); }
        public sealed class Join : Java.Lang.Object { public static readonly Join Round = new(), Miter = new(), Bevel = new(); }
        public sealed class Align : Java.Lang.Object { public static readonly Align Left = new(), Center = new(), Right = new(); }
    }
    [Flags] public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, Dither = 4, UnderlineText = 8, StrikeThruText = 16 }
    public partial class Shader : Java.Lang.Object { }
    public class LinearGradient : Shader { public LinearGradient(float x0, float y0, float x1, float y1, int c0, int c1, Shader.TileMode tile) { } }
    public class PathEffect : Java.Lang.Object { }
    public class DashPathEffect : PathEffect { public DashPathEffect(float[] intervals, float phase) { } }
    public class Xfermode : Java.Lang.Object { }
    public class PorterDuffXfermode : Xfermode { public PorterDuffXfermode(PorterDuff.Mode mode) { } }
    public class ColorFilter : Java.Lang.Object { }
    public class PorterDuffColorFilter : ColorFilter { public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { Color = color; } public Color Color { get; } }
    public class BlendModeColorFilter : ColorFilter { public BlendModeColorFilter(Color color, BlendMode mode) { } }
    public enum BlendMode { SrcAtop = 10, SrcIn = 5, SrcOut = 7, Multiply = 24 }
    public static class PorterDuff { public sealed class Mode : Java.Lang.Object { public static readonly Mode SrcAtop = new(), SrcIn = new(), Multiply = new(), Clear = new(), Src = new(), DstIn = new(), Screen = new(), Add = new(), Darken = new(), SrcOut = new(); } }
    public static class ShaderExtensions { }
    public class Typeface : Java.Lang.Object
    {
        public static readonly Typeface Default = new(), DefaultBold = new(), Monospace = new(), SansSerif = new(), Serif = new();
        public static Typeface Create(Typeface family, TypefaceStyle style) => new();
        public static Typeface Create(string family, TypefaceStyle style) => new();
        public static Typeface CreateFromAsset(Content.Res.AssetManager mgr, string path) => new();
        public TypefaceStyle Style => TypefaceStyle.Normal;
        public bool IsBold => false;
    }
    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }
    public class Rect : Java.Lang.Object
    {
        public Rect() { } public Rect(int l, int t, int r, int b) { Set(l, t, r, b); } public Rect(Rect r) { Set(r.Left, r.Top, r.Right, r.Bottom); }
        public int Left; public int Top; public int Right; public int Bottom;
        public int Width() => Right - Left; public int Height() => Bottom - Top;
        public int CenterX() => (Left + Right) / 2; public int CenterY() => (Top + Bottom) / 2;
        public void Set(int l, int t, int r, int b) { Left = l; Top = t; Right = r; Bottom = b; }
        public void Set(Rect r) => Set(r.Left, r.Top, r.Right, r.Bottom);
        public bool Contains(int x, int y) => x >= Left && x < Right && y >= Top && y < Bottom;
        public void Offset(int dx, int dy) { Left += dx; Right += dx; Top += dy; Bottom += dy; }
        public void Inset(int dx, int dy) { Left += dx; Right -= dx; Top += dy; Bottom -= dy; }
        /// <summary>
        /// Always true, and the rect is left unchanged. Android shrinks it to the overlap and
        /// returns false when there is none.
        /// </summary>
        public bool Intersect(Rect r) => true;
        public bool IsEmpty => Left >= Right || Top >= Bottom;
        public void SetEmpty() => Set(0, 0, 0, 0);
    }
    public class RectF : Java.Lang.Object
    {
        public RectF() { } public RectF(float l, float t, float r, float b) { Set(l, t, r, b); } public RectF(Rect r) { Set(r.Left, r.Top, r.Right, r.Bottom); }
        public float Left; public float Top; public float Right; public float Bottom;
        public float Width() => Right - Left; public float Height() => Bottom - Top;
        public float CenterX() => (Left + Right) / 2; public float CenterY() => (Top + Bottom) / 2;
        public void Set(float l, float t, float r, float b) { Left = l; Top = t; Right = r; Bottom = b; }
        public void Set(RectF r) => Set(r.Left, r.Top, r.Right, r.Bottom);
        public bool Contains(float x, float y) => x >= Left && x < Right && y >= Top && y < Bottom;
        public void Inset(float dx, float dy) { Left += dx; Right -= dx; Top += dy; Bottom -= dy; }
        public void Offset(float dx, float dy) { Left += dx; Right += dx; Top += dy; Bottom += dy; }
        public void Union(float x, float y) { Left = Math.Min(Left, x); Top = Math.Min(Top, y); Right = Math.Max(Right, x); Bottom = Math.Max(Bottom, y); }
    }
    public class Point : Java.Lang.Object { public Point() { } public Point(int x, int y) { X = x; Y = y; } public int X; public int Y; }
    public class PointF : Java.Lang.Object { public PointF() { } public PointF(float x, float y) { X = x; Y = y; } public float X; public float Y; public void Set(float x, float y) { X = x; Y = y; } }
    public class Path : Java.Lang.Object
    {
        public void MoveTo(float x, float y) { } public void LineTo(float x, float y) { } public void QuadTo(float x1, float y1, float x2, float y2) { }
        public void CubicTo(float x1, float y1, float x2, float y2, float x3, float y3) { } public void Close() { } public void Reset() { } public void Rewind() { }
        public void AddRoundRect(RectF r, float rx, float ry, Direction dir) { } public void AddRoundRect(RectF r, float[] radii, Direction dir) { } public void AddRect(RectF r, Direction dir) { } public void AddCircle(float x, float y, float radius, Direction dir) { }
        /// <summary>
        /// Always true, since no segments are stored.
        /// </summary>
        public bool IsEmpty => true;
        public void ComputeBounds(RectF bounds, bool exact) { }
        public sealed class Direction : Java.Lang.Object { public static readonly Direction Cw = new(), Ccw = new(); }
    }
    public class Matrix : Java.Lang.Object { public bool PostRotate(float degrees) => true; public bool PreRotate(float degrees) => true; public bool PostScale(float sx, float sy) => true; public bool PreScale(float sx, float sy) => true; public bool PostTranslate(float dx, float dy) => true; public void Reset() { } public bool SetRotate(float degrees) => true; }
    public class Outline : Java.Lang.Object { public void SetRoundRect(int l, int t, int r, int b, float radius) { } public void SetOval(int l, int t, int r, int b) { } public float Alpha { get; set; } }
}

namespace Android.Graphics
{
    public partial class Shader { public sealed class TileMode : Java.Lang.Object { public static readonly TileMode Clamp = new(), Repeat = new(), Mirror = new(); } }
}
