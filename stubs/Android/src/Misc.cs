// Stand-in for the smaller Android namespaces the apps call: text and spans, input methods, animations,
// network state, audio, locations, Bluetooth, settings, media store, the camera app, web views and the manifest's
// permission names. They keep what they are given; the network is always there.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA", AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION",
                AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION", ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE",
                WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE", ReadMediaImages = "android.permission.READ_MEDIA_IMAGES",
                ReadMediaVideo = "android.permission.READ_MEDIA_VIDEO", ReadMediaAudio = "android.permission.READ_MEDIA_AUDIO",
                AccessMediaLocation = "android.permission.ACCESS_MEDIA_LOCATION", Bluetooth = "android.permission.BLUETOOTH",
                BluetoothAdmin = "android.permission.BLUETOOTH_ADMIN", BluetoothScan = "android.permission.BLUETOOTH_SCAN",
                BluetoothConnect = "android.permission.BLUETOOTH_CONNECT", PostNotifications = "android.permission.POST_NOTIFICATIONS",
                Internet = "android.permission.INTERNET", Vibrate = "android.permission.VIBRATE", Nfc = "android.permission.NFC";
        }
    }
}

namespace Android.Text
{
    public interface ITextWatcher { void AfterTextChanged(IEditable s); void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after); void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count); }
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(Java.Lang.ICharSequence text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; } public int Start { get; } public int BeforeCount { get; } public int AfterCount { get; }
    }
    public class AfterTextChangedEventArgs : EventArgs { public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; } public IEditable Editable { get; } }
    public interface ISpanned : Java.Lang.ICharSequence { }
    public interface ISpannable : ISpanned { void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags); }
    public interface IEditable : ISpannable { IEditable Clear(); IEditable Append(string text); IEditable Replace(int st, int en, string text); IEditable Insert(int where, string text); IEditable Delete(int st, int en); }
    public class SpannableString : Java.Lang.Object, ISpannable
    {
        protected string text;
        public SpannableString(string text) { this.text = text ?? ""; }
        public SpannableString(Java.Lang.ICharSequence text) : this(text?.ToString()) { }
        public int Length() => text.Length; public char CharAt(int i) => text[i];
        /// <summary>
        /// Spans are dropped here, in this class and in the builder, so the text keeps no styling;
        /// the library stores them.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }
        public override string ToString() => text;
        public IEnumerator<char> GetEnumerator() => text.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => text.GetEnumerator();
    }
    public class SpannableStringBuilder : SpannableString, IEditable
    {
        public SpannableStringBuilder() : base("") { } public SpannableStringBuilder(string text) : base(text) { }
        public IEditable Clear() { text = ""; return this; }
        public IEditable Append(string t) { text += t; return this; }
        public SpannableStringBuilder Append(Java.Lang.ICharSequence t) { text += t; return this; }
        public SpannableStringBuilder Append(string t, Java.Lang.Object what, SpanTypes flags) { text += t; return this; }
        public IEditable Replace(int st, int en, string t) { text = text[..st] + t + text[en..]; return this; }
        public IEditable Insert(int where, string t) { text = text.Insert(where, t); return this; }
        public IEditable Delete(int st, int en) { text = text.Remove(st, en - st); return this; }
    }
    public class Editable : SpannableStringBuilder { public Editable(string text) : base(text) { } }
    [Flags] public enum SpanTypes { ExclusiveExclusive = 33, InclusiveExclusive = 17, InclusiveInclusive = 18, ExclusiveInclusive = 34 }
    [Flags] public enum InputTypes { Null = 0, ClassText = 1, TextFlagAutoCorrect = 32768, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4, NumberFlagSigned = 4096, NumberFlagDecimal = 8192, TextVariationPassword = 128, TextVariationVisiblePassword = 144, TextVariationEmailAddress = 32, TextVariationUri = 16, TextFlagMultiLine = 131072, TextFlagNoSuggestions = 524288, TextFlagCapSentences = 16384, NumberVariationPassword = 16, TextVariationWebPassword = 224 }
    public interface IInputFilter { Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend); }
    /// <summary>
    /// FilterFormatted always returns null, which accepts input as it is, so Max never shortens
    /// text here; the library's filter cuts input beyond Max.
    /// </summary>
    public static class InputFilter { public class LengthFilter : Java.Lang.Object, IInputFilter { public LengthFilter(int max) { Max = max; } public int Max { get; } public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend) => null; } }
    public static class TextUtils
    {
        public static bool IsEmpty(string s) => string.IsNullOrEmpty(s);
        public static bool IsEmpty(Java.Lang.ICharSequence s) => s == null || s.Length() == 0;
        public static string Join(string delimiter, IEnumerable<object> tokens) => string.Join(delimiter, tokens);
        /// <summary>
        /// Both Ellipsize overloads return the text unchanged here, whatever the width; the library
        /// shortens it to fit.
        /// </summary>
        public static Java.Lang.ICharSequence EllipsizeFormatted(Java.Lang.ICharSequence text, TextPaint p, float avail, TruncateAt where) => text;
        public static string Ellipsize(string text, TextPaint p, float avail, TruncateAt where) => text;
        public sealed class TruncateAt : Java.Lang.Object { public static readonly TruncateAt End = new(), Start = new(), Middle = new(), Marquee = new(); }
    }
    public class TextPaint : Graphics.Paint { public TextPaint() { } public TextPaint(Graphics.PaintFlags flags) { } public TextPaint(Graphics.Paint p) : base(p) { } }
    /// <summary>
    /// Fixed answers here: one line, 20 pixels high, zero line width and line end, whatever the
    /// text.
    /// </summary>
    public class Layout : Java.Lang.Object { public int LineCount => 1; public int GetLineEnd(int line) => 0; public int GetEllipsisCount(int line) => 0; public int Height => 20; public float GetLineWidth(int line) => 0; public int GetLineForOffset(int offset) => 0; public int GetLineBottom(int line) => 20; }
    public class StaticLayout : Layout
    {
        public StaticLayout(string source, TextPaint paint, int width, Alignment align, float spacingmult, float spacingadd, bool includepad) { Source = source; Paint = paint; Width = width; }
        public string Source { get; private set; } public TextPaint Paint { get; private set; } public int Width { get; private set; }
        /// <summary>
        /// An estimate, not line breaking: measured text width over the layout width, rounded up,
        /// at least 1; text measuring 250 at width 100 gives 3. These members hide the base ones,
        /// so read through a Layout reference they give the fixed values above.
        /// </summary>
        public new int LineCount => Math.Max(1, (int)Math.Ceiling((Paint?.MeasureText(Source ?? "") ?? 0) / Math.Max(1, Width)));
        /// <summary>
        /// Line count times 1.2 times the text size, truncated; for 3 lines at size 14 that is 3 ×
        /// 16 = 48.
        /// </summary>
        public new int Height => LineCount * (int)((Paint?.TextSize ?? 14) * 1.2f);
        public sealed class Builder : Java.Lang.Object
        {
            private readonly StaticLayout layout;
            private Builder(string s, TextPaint p, int w) { layout = new StaticLayout(s, p, w, Alignment.AlignNormal, 1, 0, false); }
            public static Builder Obtain(string source, int start, int end, TextPaint paint, int width) => new(source?[start..end], paint, width);
            public static Builder Obtain(Java.Lang.ICharSequence source, int start, int end, TextPaint paint, int width) => new(source?.ToString()[start..end], paint, width);
            public Builder SetAlignment(Alignment a) => this; public Builder SetLineSpacing(float add, float mult) => this; public Builder SetIncludePad(bool pad) => this;
            public Builder SetMaxLines(int max) => this; public Builder SetEllipsize(TextUtils.TruncateAt e) => this; public Builder SetBreakStrategy(int s) => this;
            public StaticLayout Build() => layout;
        }
    }
    public enum Alignment { AlignNormal, AlignOpposite, AlignCenter }
    public static class Html
    {
        /// <summary>
        /// Only strips anything between angle brackets: entities such as &amp;amp; stay as written
        /// and no styling is kept, unlike the library.
        /// </summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags) => new SpannableString(System.Text.RegularExpressions.Regex.Replace(source ?? "", "<[^>]*>", ""));
        public static ISpanned FromHtml(string source) => FromHtml(source, 0);
    }
    public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }
}

namespace Android.Text.Method
{
    public interface IMovementMethod { }
    public interface ITransformationMethod { }
    public interface IKeyListener { }
    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod { public static IMovementMethod Instance => new LinkMovementMethod(); }
    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod { }
    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod { public static PasswordTransformationMethod Instance => new(); }
    public class HideReturnsTransformationMethod : Java.Lang.Object, ITransformationMethod { public static HideReturnsTransformationMethod Instance => new(); }
    public class DigitsKeyListener : Java.Lang.Object, IKeyListener { public static DigitsKeyListener GetInstance(string accepted) => new(); }
}

namespace Android.Text.Style
{
    public class CharacterStyle : Java.Lang.Object { }
    public class ForegroundColorSpan : CharacterStyle { public ForegroundColorSpan(Graphics.Color color) { } public ForegroundColorSpan(int color) { } }
    public class BackgroundColorSpan : CharacterStyle { public BackgroundColorSpan(Graphics.Color color) { } }
    public class StyleSpan : CharacterStyle { public StyleSpan(Graphics.TypefaceStyle style) { } }
    public class UnderlineSpan : CharacterStyle { }
    public class RelativeSizeSpan : CharacterStyle { public RelativeSizeSpan(float proportion) { } }
    public class AbsoluteSizeSpan : CharacterStyle { public AbsoluteSizeSpan(int size, bool dip) { } }
    public class ImageSpan : CharacterStyle { public ImageSpan(Graphics.Drawables.Drawable d) { } public ImageSpan(Context context, int resourceId) { } }
    public abstract class ClickableSpan : CharacterStyle { public abstract void OnClick(View widget); }
}

namespace Android.Views.InputMethods
{
    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// Reports no active input, and HideSoftInputFromWindow and ShowSoftInput do nothing but
        /// return true; on a device the keyboard would change.
        /// </summary>
        public bool IsAcceptingText => false;
        public bool IsActive => false;
        public bool HideSoftInputFromWindow(App.IBinder token, HideSoftInputFlags flags) => true;
        public bool ShowSoftInput(View view, ShowFlags flags) => true;
        public void ToggleSoftInput(ShowFlags show, HideSoftInputFlags hide) { }
        public void RestartInput(View view) { }
    }
    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    [Flags] public enum ShowFlags { Implicit = 1, Forced = 2 }
    [Flags] public enum ImeFlags { None = 0, NoExtractUi = 0x10000000, NoFullscreen = 0x2000000 }
    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7, ImeNull = 0, ImeFlagNoExtractUi = 0x10000000, ImeFlagNoFullscreen = 0x2000000 }
    public class EditorInfo : Java.Lang.Object { public ImeAction ImeOptions { get; set; } public Android.Text.InputTypes InputType { get; set; } }
    public interface IInputConnection { }
    public class BaseInputConnection : Java.Lang.Object, IInputConnection { public BaseInputConnection(View targetView, bool fullEditor) { } }
}

namespace Android.Views.Animations
{
    public interface IInterpolator { }
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public long StartOffset { get; set; }
        public bool FillAfter { get; set; }
        public RepeatMode RepeatMode { get; set; }
        public int RepeatCount { get; set; }
        public IInterpolator Interpolator { get; set; }
        public event EventHandler<AnimationStartEventArgs> AnimationStart;
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;
        public event EventHandler<AnimationRepeatEventArgs> AnimationRepeat;
        private IAnimationListener listener;
        public void SetAnimationListener(IAnimationListener l) => listener = l;
        public void Cancel() { }
        public void Reset() { }
        public bool HasEnded => true;
        /// <summary>Animations end at once on the stand-in.</summary>
        internal void Finish()
        {
            listener?.OnAnimationStart(this); AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
            listener?.OnAnimationEnd(this); AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
        }
        public interface IAnimationListener { void OnAnimationEnd(Animation animation); void OnAnimationRepeat(Animation animation); void OnAnimationStart(Animation animation); }
        public class AnimationStartEventArgs : EventArgs { public AnimationStartEventArgs(Animation a) { Animation = a; } public Animation Animation { get; } }
        public class AnimationEndEventArgs : EventArgs { public AnimationEndEventArgs(Animation a) { Animation = a; } public Animation Animation { get; } }
        public class AnimationRepeatEventArgs : EventArgs { public AnimationRepeatEventArgs(Animation a) { Animation = a; } public Animation Animation { get; } }
    }
    public enum RepeatMode { Restart = 1, Reverse = 2 }
    public enum Dimension { Absolute = 0, RelativeToSelf = 1, RelativeToParent = 2 }
    public class AlphaAnimation : Animation { public AlphaAnimation(float from, float to) { } }
    public partial class TranslateAnimation : Animation { public TranslateAnimation(float fx, float tx, float fy, float ty) { } public TranslateAnimation(Dimension a, float fx, Dimension b, float tx, Dimension c, float fy, Dimension d, float ty) { } }
    public class ScaleAnimation : Animation { public ScaleAnimation(float fx, float tx, float fy, float ty) { } public ScaleAnimation(float fx, float tx, float fy, float ty, Dimension px, float pxv, Dimension py, float pyv) { } }
    public class RotateAnimation : Animation { public RotateAnimation(float from, float to, Dimension px, float pxv, Dimension py, float pyv) { } public RotateAnimation(float from, float to) { } }
    public class AnimationSet : Animation { public AnimationSet(bool shareInterpolator) { } public void AddAnimation(Animation a) { } }
    public static class AnimationUtils { public static Animation LoadAnimation(Context context, int id) => new(); public static long CurrentAnimationTimeMillis() => Environment.TickCount64; }
    public class LinearInterpolator : Java.Lang.Object, IInterpolator { }
    public class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator { }
    public class DecelerateInterpolator : Java.Lang.Object, IInterpolator { public DecelerateInterpolator() { } public DecelerateInterpolator(float f) { } }
    public class AccelerateInterpolator : Java.Lang.Object, IInterpolator { }
    public class OvershootInterpolator : Java.Lang.Object, IInterpolator { }
}

namespace Android.Animation
{
    public abstract class Animator : Java.Lang.Object
    {
        protected readonly List<IAnimatorListener> listeners = new();
        public virtual long Duration { get; set; }
        public long StartDelay { get; set; }
        public bool IsRunning { get; protected set; }
        public Views.Animations.IInterpolator Interpolator { get; set; }
        public virtual Animator SetDuration(long duration) { Duration = duration; return this; }
        public void SetInterpolator(Views.Animations.IInterpolator i) => Interpolator = i;
        public void AddListener(IAnimatorListener l) => listeners.Add(l);
        public void RemoveAllListeners() => listeners.Clear();
        public event EventHandler AnimationEnd;
        public event EventHandler AnimationStart;
        /// <summary>Animators run to their end at once on the stand-in.</summary>
        public virtual void Start()
        {
            foreach (var l in listeners.ToArray()) l.OnAnimationStart(this);
            AnimationStart?.Invoke(this, EventArgs.Empty);
            Run();
            foreach (var l in listeners.ToArray()) l.OnAnimationEnd(this);
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }
        protected virtual void Run() { }
        /// <summary>
        /// Calls each listener's OnAnimationCancel every time, though the animator has already
        /// ended, and never OnAnimationEnd; the library notifies cancel only while started, and
        /// then end.
        /// </summary>
        public virtual void Cancel() { foreach (var l in listeners.ToArray()) l.OnAnimationCancel(this); }
        public virtual void End() { }
        public interface IAnimatorListener { void OnAnimationCancel(Animator animation); void OnAnimationEnd(Animator animation); void OnAnimationRepeat(Animator animation); void OnAnimationStart(Animator animation); }
    }
    public abstract class AnimatorListenerAdapter : Java.Lang.Object, Animator.IAnimatorListener
    {
        public virtual void OnAnimationCancel(Animator animation) { } public virtual void OnAnimationEnd(Animator animation) { }
        public virtual void OnAnimationRepeat(Animator animation) { } public virtual void OnAnimationStart(Animator animation) { }
    }
    public class ValueAnimator : Animator
    {
        private readonly List<IAnimatorUpdateListener> updates = new();
        private float[] floats = { 0, 1 }; private int[] ints;
        public static ValueAnimator OfFloat(params float[] values) => new() { floats = values };
        public static ValueAnimator OfInt(params int[] values) => new() { ints = values };
        public static ValueAnimator OfArgb(params int[] values) => new() { ints = values };
        public Java.Lang.Object AnimatedValue { get; private set; }
        public float AnimatedFraction { get; private set; }
        public RepeatModes RepeatMode { get; set; } public int RepeatCount { get; set; }
        public void AddUpdateListener(IAnimatorUpdateListener l) => updates.Add(l);
        public event EventHandler<AnimatorUpdateEventArgs> Update;
        protected override void Run()
        {
            AnimatedFraction = 1;
            // Only the final value is reported, once, with fraction 1: OfInt(0, 255) gives an
            // Integer 255. Int values win over floats once given, and with neither set the default
            // {0, 1} gives 1.
            AnimatedValue = ints != null ? new Java.Lang.Integer(ints[^1]) : new FloatValue(floats[^1]);
            foreach (var u in updates.ToArray()) u.OnAnimationUpdate(this);
            Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
        }
        public void SetFloatValues(params float[] values) => floats = values;
        public void SetIntValues(params int[] values) => ints = values;
        public new ValueAnimator SetDuration(long duration) { Duration = duration; return this; }
        public interface IAnimatorUpdateListener { void OnAnimationUpdate(ValueAnimator animation); }
        public class AnimatorUpdateEventArgs : EventArgs { public AnimatorUpdateEventArgs(ValueAnimator a) { Animation = a; } public ValueAnimator Animation { get; } }
        public enum RepeatModes { Restart = 1, Reverse = 2 }
        /// <summary>
        /// Float animators report this type here, not Java.Lang.Float as in the library, so casting
        /// AnimatedValue to Java.Lang.Float fails.
        /// </summary>
        public sealed class FloatValue : Java.Lang.Object { public FloatValue(float v) { Value = v; } public float Value { get; } public float FloatValue2() => Value; public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
    }
    public class ObjectAnimator : ValueAnimator
    {
        /// <summary>
        /// Target, property and values are ignored: the target never changes and the animator
        /// reports the default end value 1.
        /// </summary>
        public static ObjectAnimator OfFloat(Java.Lang.Object target, string property, params float[] values) => new();
        public static ObjectAnimator OfInt(Java.Lang.Object target, string property, params int[] values) => new();
    }
    public class AnimatorSet : Animator
    {
        private readonly List<Animator> items = new();
        public void PlayTogether(params Animator[] a) => items.AddRange(a);
        /// <summary>
        /// Same as PlayTogether here: Run starts each child in order, and each runs to its end
        /// before the next starts.
        /// </summary>
        public void PlaySequentially(params Animator[] a) => items.AddRange(a);
        protected override void Run() { foreach (var a in items) a.Start(); }
    }
    public class LayoutTransition : Java.Lang.Object { public void EnableTransitionType(LayoutTransitionType t) { } public void SetDuration(long d) { } }
    public enum LayoutTransitionType { Changing = 4, Appearing = 2, Disappearing = 3 }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, OS.IParcelable
    {
        private readonly string text;
        private Uri(string text) { this.text = text; }
        public static Uri Parse(string text) => new(text);
        public static Uri FromFile(Java.IO.File file) => new("file://" + file.AbsolutePath);
        public static Uri FromParts(string scheme, string ssp, string fragment) => new(scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment));
        public static readonly Uri Empty = new("");
        /// <summary>
        /// Relative or unparsable text gives null here, so Host, Query, Fragment and
        /// LastPathSegment are null, Port is -1 and Path is the raw text.
        /// </summary>
        private System.Uri Parsed => System.Uri.TryCreate(text, UriKind.Absolute, out var u) ? u : null;
        public string Scheme => text.Contains(':') ? text[..text.IndexOf(':')] : null;
        public string Host => Parsed?.Host;
        public int Port => Parsed?.Port ?? -1;
        public string Path => Parsed?.LocalPath ?? text;
        public string Query => Parsed?.Query.TrimStart('?');
        public string Fragment => Parsed?.Fragment.TrimStart('#');
        public string LastPathSegment => Parsed?.Segments[^1].Trim('/');
        public IList<string> PathSegments => Parsed?.Segments ?? [];
        public string GetQueryParameter(string key) => System.Web.HttpUtility.ParseQueryString(Parsed?.Query ?? "")[key];
        public ICollection<string> QueryParameterNames => System.Web.HttpUtility.ParseQueryString(Parsed?.Query ?? "").AllKeys;
        public string EncodedQuery => Query;
        public string Authority => Parsed?.Authority;
        public string EncodedAuthority => Authority;
        public Builder BuildUpon() => new(text);
        public override string ToString() => text;
        public static string Encode(string s) => System.Uri.EscapeDataString(s ?? "");
        public static string Decode(string s) => System.Uri.UnescapeDataString(s ?? "");
        public class Builder : Java.Lang.Object
        {
            private System.UriBuilder b;
            public Builder() { b = new System.UriBuilder(); } internal Builder(string t) { b = new System.UriBuilder(t); }
            public Builder Scheme(string s) { b.Scheme = s; return this; } public Builder Authority(string a) { b.Host = a; return this; }
            public Builder AppendPath(string p) { b.Path = b.Path.TrimEnd('/') + "/" + p; return this; }
            /// <summary>
            /// The value is escaped but the key is not, unlike the library, which encodes both.
            /// </summary>
            public Builder AppendQueryParameter(string k, string v) { b.Query = (string.IsNullOrEmpty(b.Query) ? "" : b.Query.TrimStart('?') + "&") + k + "=" + System.Uri.EscapeDataString(v ?? ""); return this; }
            public Uri Build() => new(b.Uri.ToString());
        }
    }
    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>Whether the device has a network (true unless a caller says otherwise).</summary>
        public static bool Connected { get; set; } = true;
        private readonly List<NetworkCallback> callbacks = new();
        public Network ActiveNetwork => Connected ? new Network() : null;
        public NetworkInfo ActiveNetworkInfo => Connected ? new NetworkInfo() : null;
        public NetworkInfo GetNetworkInfo(ConnectivityType type) => Connected ? new NetworkInfo() : null;
        public NetworkInfo GetNetworkInfo(Network network) => Connected ? new NetworkInfo() : null;
        public NetworkCapabilities GetNetworkCapabilities(Network network) => network == null ? null : new NetworkCapabilities();
        /// <summary>
        /// When connected, OnAvailable runs at once on the caller's thread; the library calls it
        /// later on its own thread.
        /// </summary>
        public void RegisterDefaultNetworkCallback(NetworkCallback callback) { callbacks.Add(callback); if (Connected) callback.OnAvailable(new Network()); }
        public void RegisterNetworkCallback(NetworkRequest request, NetworkCallback callback) => RegisterDefaultNetworkCallback(callback);
        public void UnregisterNetworkCallback(NetworkCallback callback) => callbacks.Remove(callback);
        /// <summary>The network comes or goes: the registered callbacks hear of it.</summary>
        public void SetConnected(bool connected)
        {
            Connected = connected;
            foreach (var c in callbacks.ToArray()) { if (connected) c.OnAvailable(new Network()); else c.OnLost(new Network()); }
        }
        public class NetworkCallback : Java.Lang.Object
        {
            public virtual void OnAvailable(Network network) { } public virtual void OnLost(Network network) { }
            public virtual void OnCapabilitiesChanged(Network network, NetworkCapabilities capabilities) { } public virtual void OnUnavailable() { }
        }
    }
    public class Network : Java.Lang.Object { }
    public class NetworkInfo : Java.Lang.Object { public bool IsConnected => ConnectivityManager.Connected; public bool IsConnectedOrConnecting => IsConnected; }
    /// <summary>
    /// Every capability follows Connected, and every transport answers true at the same time,
    /// unlike on a device.
    /// </summary>
    public class NetworkCapabilities : Java.Lang.Object { public const int NetCapabilityInternet = 12, NetCapabilityValidated = 16; public bool HasCapability(int c) => ConnectivityManager.Connected; public bool HasTransport(TransportType t) => true; }
    public enum TransportType { Cellular = 0, Wifi = 1, Bluetooth = 2, Ethernet = 3, Vpn = 4 }
    public enum ConnectivityType { Mobile = 0, Wifi = 1, Ethernet = 9, Bluetooth = 7, Vpn = 17 }
    public class NetworkRequest : Java.Lang.Object { public class Builder : Java.Lang.Object { public Builder AddCapability(int c) => this; public NetworkRequest Build() => new(); } }
}

namespace Android.Media
{
    /// <summary>The platform's Exif reader: the same as the support library's.</summary>
    public class ExifInterface : AndroidX.ExifInterface.Media.ExifInterface
    {
        public ExifInterface(string path) : base(path) { }
        public ExifInterface(System.IO.Stream stream) : base(stream) { }
    }
    public static class ThumbnailUtils
    {
        /// <summary>
        /// Scales the whole picture to width by height and stretches it, whereas the library crops
        /// the centre to keep the proportions.
        /// </summary>
        public static Graphics.Bitmap ExtractThumbnail(Graphics.Bitmap source, int width, int height) => Graphics.Bitmap.CreateScaledBitmap(source, width, height, true);
    }
    public class AudioManager : Java.Lang.Object { public RingerMode RingerMode { get; set; } = RingerMode.Normal; public int GetStreamVolume(Stream s) => 5; public int GetStreamMaxVolume(Stream s) => 10; }
    public enum RingerMode { Silent = 0, Vibrate = 1, Normal = 2 }
    public enum Stream { VoiceCall = 0, System = 1, Ring = 2, Music = 3, Alarm = 4, Notification = 5 }
    public class MediaPlayer : Java.Lang.Object
    {
        public static readonly List<int> Played = new();
        private readonly int id;
        private MediaPlayer(int id) { this.id = id; }
        public static MediaPlayer Create(Context context, int resId) => new(resId);
        /// <summary>
        /// Records the resource id and raises Completion at once, synchronously, and IsPlaying
        /// stays false; the library plays asynchronously and completes when playback ends.
        /// </summary>
        public void Start() { lock (Played) Played.Add(id); Completion?.Invoke(this, EventArgs.Empty); }
        public void Stop() { } public void Release() { } public void Reset() { } public bool IsPlaying => false;
        public void SetVolume(float l, float r) { }
        public event EventHandler Completion;
    }
    public class ToneGenerator : Java.Lang.Object { public ToneGenerator(Stream stream, int volume) { } public bool StartTone(Tone tone, int durationMs) => true; public void Release() { } }
    public enum Tone { PropBeep = 27, PropAck = 25, CdmaAlertCallGuard = 93 }
    public class MediaScannerConnection : Java.Lang.Object { public static void ScanFile(Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback) { } public interface IOnScanCompletedListener { } }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }
        public string Provider { get; } public double Latitude { get; set; } public double Longitude { get; set; } public double Altitude { get; set; }
        public float Accuracy { get; set; } public long Time { get; set; } public bool HasAccuracy => true; public float Speed { get; set; } public float Bearing { get; set; }
        public bool HasAltitude => true; public bool IsFromMockProvider => false; public bool IsMock => false;
    }
    public interface ILocationListener { void OnLocationChanged(Location location); void OnProviderDisabled(string provider); void OnProviderEnabled(string provider); void OnStatusChanged(string provider, Availability status, OS.Bundle extras); }
    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps", NetworkProvider = "network", PassiveProvider = "passive", FusedProvider = "fused";
        /// <summary>The position the stand-in device reports (none unless a caller sets one).</summary>
        public static Location Current { get; set; }
        /// <summary>
        /// Every provider is enabled when Current is set and none otherwise; GetProviders ignores
        /// enabledOnly and always lists gps and network.
        /// </summary>
        public bool IsProviderEnabled(string provider) => Current != null;
        public bool IsLocationEnabled => Current != null;
        public Location GetLastKnownLocation(string provider) => Current;
        public IList<string> GetProviders(bool enabledOnly) => new List<string> { GpsProvider, NetworkProvider };
        /// <summary>
        /// Delivers Current once, synchronously; later changes to Current reach no listener, and
        /// RemoveUpdates does nothing.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener) { if (Current != null) listener.OnLocationChanged(Current); }
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener, OS.Looper looper) => RequestLocationUpdates(provider, minTime, minDistance, listener);
        public void RequestSingleUpdate(string provider, ILocationListener listener, OS.Looper looper) => RequestLocationUpdates(provider, 0, 0, listener);
        public void RemoveUpdates(ILocationListener listener) { }
    }
    public class Address : Java.Lang.Object { }
}

namespace Android.Bluetooth
{
    public class BluetoothManager : Java.Lang.Object { public BluetoothAdapter Adapter => BluetoothAdapter.DefaultAdapter; }
    public class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE", ActionStateChanged = "android.bluetooth.adapter.action.STATE_CHANGED";
        public static BluetoothAdapter DefaultAdapter { get; } = new();
        /// <summary>
        /// Always disabled, with no bonded devices; DefaultAdapter is never null here, whereas the
        /// library gives null on a device without Bluetooth.
        /// </summary>
        public bool IsEnabled => false;
        public ICollection<BluetoothDevice> BondedDevices => new List<BluetoothDevice>();
        public BluetoothDevice GetRemoteDevice(string address) => new(address);
    }
    public class BluetoothDevice : Java.Lang.Object, OS.IParcelable
    {
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE", ExtraBondState = "android.bluetooth.device.extra.BOND_STATE",
            ExtraPreviousBondState = "android.bluetooth.device.extra.PREVIOUS_BOND_STATE", ActionBondStateChanged = "android.bluetooth.device.action.BOND_STATE_CHANGED",
            ActionFound = "android.bluetooth.device.action.FOUND", ActionAclConnected = "android.bluetooth.device.action.ACL_CONNECTED", ActionAclDisconnected = "android.bluetooth.device.action.ACL_DISCONNECTED";
        public BluetoothDevice(string address) { Address = address; }
        public string Address { get; } public string Name => Address; public Bond BondState => Bond.None;
        public bool CreateBond() => false;
    }
    public enum Bond { None = 10, Bonding = 11, Bonded = 12 }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS", ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS",
            ActionSettings = "android.settings.SETTINGS", ActionWirelessSettings = "android.settings.WIRELESS_SETTINGS", ActionBluetoothSettings = "android.settings.BLUETOOTH_SETTINGS";
        public static class Secure { public const string AndroidId = "android_id"; public static string GetString(ContentResolver resolver, string name) => "stand-in-" + name; }
        public static class System { public static string GetString(ContentResolver resolver, string name) => null; }
    }
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE", ActionVideoCapture = "android.media.action.VIDEO_CAPTURE", ExtraOutput = "output";
        public static Net.Uri SetRequireOriginal(Net.Uri uri) => uri;
        public static class Files { public static Net.Uri GetContentUri(string volume) => Net.Uri.Parse("content://media/" + volume + "/file"); }
        public static class MediaColumns { public const string Id = "_id", DisplayName = "_display_name", MimeType = "mime_type", RelativePath = "relative_path", Size = "_size", Data = "_data"; }
        public static class Images { public static class Media { public static Net.Uri ExternalContentUri => Net.Uri.Parse("content://media/external/images/media"); } }
        public static class Video { public static class Media { public static Net.Uri ExternalContentUri => Net.Uri.Parse("content://media/external/video/media"); } }
    }
    /// <summary>
    /// The device's camera app: a capture writes the next picture a caller queued (the scene in front of the camera)
    /// as a JPEG to the output the intent names, and answers OK; with none queued it is cancelled.
    /// </summary>
    [App.IntentFilter([MediaStore.ActionImageCapture])]
    public class CameraActivity : App.Activity
    {
        /// <summary>
        /// Static and shared by every capture: each capture takes one picture, in the order the
        /// pictures were queued.
        /// </summary>
        public static readonly Queue<Graphics.Bitmap> Queued = new();
        protected override void OnCreate(OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Graphics.Bitmap picture = null;
            lock (Queued) if (Queued.Count > 0) picture = Queued.Dequeue();
            if (picture != null)
            {
                using (var output = ContentResolver.OpenOutputStream((Net.Uri)Intent.GetParcelableExtra(MediaStore.ExtraOutput)))
                    picture.Compress(Graphics.Bitmap.CompressFormat.Jpeg, 90, output);
                SetResult(App.Result.Ok);
            }
            Finish();
        }
    }
    public static class OpenableColumns { public const string DisplayName = "_display_name", Size = "_size"; }
    public static class IOpenableColumns { public const string DisplayName = "_display_name", Size = "_size"; }
}

namespace Android.Webkit
{
    public class WebView : ViewGroup
    {
        public WebView(Context context) : base(context) { } public WebView(Context context, Util.IAttributeSet attrs) : base(context, attrs) { }
        public WebSettings Settings { get; } = new();
        public string Url { get; private set; }
        public WebViewClient Client { get; private set; }
        public void SetWebViewClient(WebViewClient client) => Client = client;
        public void SetWebChromeClient(WebChromeClient client) { }
        /// <summary>Loads nothing: the client hears of the address as a navigation, as on a device.</summary>
        public void LoadUrl(string url) { Url = url; if (Client?.ShouldOverrideUrlLoading(this, new WebResourceRequest(url)) != true) { Client?.OnPageStarted(this, url, null); Client?.OnPageFinished(this, url); } }
        public void ClearCache(bool includeDiskFiles) { } public void ClearHistory() { } public void ClearFormData() { } public bool CanGoBack() => false; public void GoBack() { } public void StopLoading() { } public void Destroy() { }
        public void EvaluateJavascript(string script, IValueCallback callback) { }
    }
    public interface IValueCallback { void OnReceiveValue(Java.Lang.Object value); }
    public interface IWebResourceRequest { Net.Uri Url { get; } }
    public class WebResourceRequest : Java.Lang.Object, IWebResourceRequest { public WebResourceRequest(string url) { Url = Net.Uri.Parse(url); } public Net.Uri Url { get; } }
    public class WebResourceError : Java.Lang.Object { public string Description => ""; }
    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageStarted(WebView view, string url, Graphics.Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, Net.Http.SslError error) { }
    }
    public class SslErrorHandler : Java.Lang.Object { public void Cancel() { } public void Proceed() { } }
    public class WebChromeClient : Java.Lang.Object { }
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; } public bool DomStorageEnabled { get; set; } public bool AllowFileAccess { get; set; } public bool AllowContentAccess { get; set; }
        public bool SaveFormData { get; set; } public MixedContentHandling MixedContentMode { get; set; } public bool LoadWithOverviewMode { get; set; } public bool UseWideViewPort { get; set; }
        public CacheModes CacheMode { get; set; } public string UserAgentString { get; set; } = "stand-in"; public bool BuiltInZoomControls { get; set; } public bool DisplayZoomControls { get; set; }
    }
    public enum MixedContentHandling { AlwaysAllow = 0, NeverAllow = 1, CompatibilityMode = 2 }
    public enum CacheModes { Default = -1, NoCache = 2 }
    public class CookieManager : Java.Lang.Object { public static CookieManager Instance { get; } = new(); public void RemoveAllCookies(IValueCallback callback) { } public void RemoveAllCookie() { } public void RemoveSessionCookies(IValueCallback callback) { } public void RemoveSessionCookie() { } public void Flush() { } public void SetAcceptCookie(bool accept) { } }
    public class CookieSyncManager : Java.Lang.Object { public static CookieSyncManager CreateInstance(Content.Context context) => new(); public void StartSync() { } public void StopSync() { } public void Sync() { } }
    public class WebStorage : Java.Lang.Object { public static WebStorage Instance { get; } = new(); public void DeleteAllData() { } }
    public class MimeTypeMap : Java.Lang.Object
    {
        public static MimeTypeMap Singleton { get; } = new();
        /// <summary>
        /// Only png, jpg or jpeg, pdf and txt are known, after lowercasing; any other extension
        /// gives null, unlike the library's much larger table.
        /// </summary>
        public string GetMimeTypeFromExtension(string ext) => ext?.ToLowerInvariant() switch { "png" => "image/png", "jpg" or "jpeg" => "image/jpeg", "pdf" => "application/pdf", "txt" => "text/plain", _ => null };
        public string GetExtensionFromMimeType(string mime) => mime switch { "image/png" => "png", "image/jpeg" => "jpg", "application/pdf" => "pdf", _ => null };
        public static string GetFileExtensionFromUrl(string url) => System.IO.Path.GetExtension(url ?? "").TrimStart('.');
    }
}

namespace Android.Net.Http { public class SslError : Java.Lang.Object { } }
