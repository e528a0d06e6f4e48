// Stand-in for Android.Graphics.Drawables: drawables keep their colour, bounds, tint and state; nothing is drawn.
using System;
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; set; } = new();
        public int IntrinsicWidth { get; set; } = 24;
        public int IntrinsicHeight { get; set; } = 24;
        public int Alpha { get; set; } = 255;
        public int Opacity => -3;
        public bool IsVisible { get; private set; } = true;
        public ColorFilter ColorFilter { get; set; }
        public ColorStateList TintList { get; private set; }
        public Callback DrawableCallback { get; set; }
        public int[] GetState() => state;
        private int[] state = Array.Empty<int>();
        /// <summary>
        /// Every call stores the array and calls OnStateChange, and returns its result. Android
        /// does both only when the new state differs from the current one, and returns false
        /// otherwise.
        /// </summary>
        public virtual bool SetState(int[] stateSet) { state = stateSet; return OnStateChange(stateSet); }
        protected virtual bool OnStateChange(int[] state) => false;
        public virtual bool IsStateful => false;
        public virtual void Draw(Canvas canvas) { }
        public virtual void SetAlpha(int alpha) => Alpha = alpha;
        public virtual void SetColorFilter(ColorFilter filter) => ColorFilter = filter;
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);
        public void SetColorFilter(int color, PorterDuff.Mode mode) => SetColorFilter(new Color(color), mode);
        public void ClearColorFilter() => ColorFilter = null;
        /// <summary>
        /// OnBoundsChange is never called here. Android calls it whenever the bounds change.
        /// </summary>
        public void SetBounds(int l, int t, int r, int b) => Bounds = new Rect(l, t, r, b);
        public void SetTint(int color) => TintList = ColorStateList.ValueOf(new Color(color));
        public void SetTintList(ColorStateList tint) => TintList = tint;
        public void SetTintMode(PorterDuff.Mode mode) { }
        public virtual Drawable Mutate() => this;
        /// <summary>
        /// Always returns true. Android returns true only when the visibility actually changed.
        /// </summary>
        public bool SetVisible(bool visible, bool restart) { IsVisible = visible; return true; }
        public void InvalidateSelf() { }
        protected virtual void OnBoundsChange(Rect bounds) { }
        public virtual ConstantState GetConstantState() => null;
        public Drawable Current => this;
        public abstract class ConstantState : Java.Lang.Object { public abstract Drawable NewDrawable(); }
        public interface ICallback { }
        public class Callback : Java.Lang.Object { }
    }
    /// <summary>A drawable of the app's resources, known by its id.</summary>
    public sealed class ResourceDrawable : Drawable { public ResourceDrawable(int id) { Id = id; } public int Id { get; } }
    public class ColorDrawable : Drawable { public ColorDrawable() { } public ColorDrawable(Color color) { Color = color; } public Color Color { get; set; } }
    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Resources res, Bitmap bitmap) { Bitmap = bitmap; if (bitmap != null) { IntrinsicWidth = bitmap.Width; IntrinsicHeight = bitmap.Height; } }
        public BitmapDrawable(Bitmap bitmap) : this(null, bitmap) { }
        public Bitmap Bitmap { get; }
    }
    public class GradientDrawable : Drawable
    {
        public GradientDrawable() { } public GradientDrawable(Orientation orientation, int[] colors) { }
        public Color Color { get; private set; }
        public float CornerRadius { get; set; }
        public void SetColor(int color) => Color = new Color(color);
        /// <summary>
        /// Only the list's default colour is kept, so colours that depend on state are lost.
        /// Android keeps the whole list.
        /// </summary>
        public void SetColor(ColorStateList colors) => Color = new Color(colors?.DefaultColor ?? 0);
        public void SetCornerRadius(float radius) => CornerRadius = radius;
        public void SetCornerRadii(float[] radii) { }
        public void SetStroke(int width, int color) { }
        public void SetStroke(int width, ColorStateList color) { }
        public void SetShape(ShapeType shape) { }
        public void SetSize(int width, int height) { IntrinsicWidth = width; IntrinsicHeight = height; }
        public enum Orientation { TopBottom, BottomTop, LeftRight, RightLeft }
    }
    public enum ShapeType { Rectangle = 0, Oval = 1, Line = 2, Ring = 3 }
    public class LayerDrawable : Drawable
    {
        private readonly Drawable[] layers;
        public LayerDrawable(Drawable[] layers) { this.layers = layers; }
        public int NumberOfLayers => layers.Length;
        public Drawable GetDrawable(int index) => layers[index];
        /// <summary>
        /// Always null. Android searches the layers for the given id.
        /// </summary>
        public Drawable FindDrawableByLayerId(int id) => null;
        public void SetLayerInset(int index, int l, int t, int r, int b) { }
    }
    public class InsetDrawable : Drawable { public InsetDrawable(Drawable drawable, int inset) { Drawable = drawable; } public InsetDrawable(Drawable drawable, int l, int t, int r, int b) { Drawable = drawable; } public Drawable Drawable { get; } }
    public class RippleDrawable : LayerDrawable { public RippleDrawable(ColorStateList color, Drawable content, Drawable mask) : base(new[] { content }) { } public void SetColor(ColorStateList color) { } }
    public class StateListDrawable : Drawable { public void AddState(int[] stateSet, Drawable drawable) { } public override bool IsStateful => true; }
    public class ShapeDrawable : Drawable { public ShapeDrawable() { } public ShapeDrawable(Shapes.Shape shape) { } public Paint Paint { get; } = new(); }
    public class AnimationDrawable : Drawable, IAnimatable { public bool IsRunning { get; private set; } public void Start() => IsRunning = true; public void Stop() => IsRunning = false; }
    public class VectorDrawable : Drawable { }
    public class Icon : Java.Lang.Object { public static Icon CreateWithResource(Content.Context context, int id) => new(); public static Icon CreateWithBitmap(Bitmap bitmap) => new(); }
    public interface IAnimatable { bool IsRunning { get; } void Start(); void Stop(); }
}

namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object { }
    public class RoundRectShape : Shape { public RoundRectShape(float[] outerRadii, RectF inset, float[] innerRadii) { } }
    public class OvalShape : Shape { }
    public class RectShape : Shape { }
}
