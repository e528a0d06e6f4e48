// Stand-in for Android.Content.Res and Android.Util: resources looked up by the numeric ids of the app's
// generated Resource class, read from the app's res/ files (values, layouts, menus) copied next to it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using TextPattern = System.Text.RegularExpressions.Regex;
using Android.Graphics;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        private readonly Dictionary<int, (string Type, string Name)> byId = new();
        private readonly Dictionary<(string, string), int> byName = new();
        private readonly Dictionary<(string, string), string> values = new();
        private readonly Dictionary<string, string[]> arrays = new();
        private readonly string folder;
        public AssetManager Assets => new();

        public Resources(Assembly app, string folder)
        {
            this.folder = folder;
            // The app's Resource class and those of the libraries it references (each with its own package id).
            var assemblies = new[] { app }.Concat(app.GetReferencedAssemblies().Select(a => { try { return Assembly.Load(a); } catch { return null; } }).Where(a => a != null));
            var resources = assemblies.SelectMany(a => a.GetTypes().Where(t => t.Name == "Resource" && !t.IsNested && t.Namespace != "Android"));
            foreach (var type in resources.SelectMany(r => r.GetNestedTypes()))
            {
                var kind = type.Name.ToLowerInvariant() switch { "attribute" => "attr", "dimension" => "dimen", "animation" => "anim", var k => k };
                foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var id = (int)f.GetValue(null);
                    byId.TryAdd(id, (kind, f.Name));
                    byName[(kind, f.Name)] = id;
                }
            }
            foreach (var file in global::System.IO.Directory.Exists(folder) ? global::System.IO.Directory.GetFiles(folder, "*.xml", global::System.IO.SearchOption.AllDirectories) : [])
            {
                if (!global::System.IO.Path.GetFileName(global::System.IO.Path.GetDirectoryName(file)).StartsWith("values")) continue;
                foreach (var e in XDocument.Load(file).Root.Elements())
                {
                    var name = e.Attribute("name")?.Value;
                    if (name == null) continue;
                    if (e.Name.LocalName.EndsWith("array")) arrays[name] = e.Elements("item").Select(i => Unescape(i.Value)).ToArray();
                    else values[(e.Name.LocalName == "item" ? e.Attribute("type")?.Value : e.Name.LocalName, name)] = Unescape(e.Value);
                }
            }
        }
        private static string Unescape(string s) => s.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");

        public Util.DisplayMetrics DisplayMetrics { get; } = new();
        public Configuration Configuration { get; } = new();
        public string NameOf(int id) => byId.TryGetValue(id, out var n) ? n.Name : null;
        /// <summary>
        /// defPackage is ignored and name must be a bare entry name, while Android also accepts
        /// "package:type/name" in name and uses defPackage to choose the package.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage) => byName.TryGetValue((defType, name), out var id) ? id : 0;
        public string GetResourceEntryName(int id) => NameOf(id) ?? throw new NotFoundException(id.ToString());
        /// <summary>
        /// Every id gets the app's package name, library and framework ids too, and an unknown id
        /// throws KeyNotFoundException where Android throws NotFoundException.
        /// </summary>
        public string GetResourceName(int id) => App.Platform.PackageName + ":" + byId[id].Type + "/" + byId[id].Name;

        /// <summary>An id written in a resource file ("@+id/name", "@id/name", "@layout/name").</summary>
        public int IdOf(string reference)
        {
            if (string.IsNullOrEmpty(reference)) return 0;
            var parts = reference.TrimStart('@', '+').Split('/');
            return parts.Length == 2 && byName.TryGetValue((parts[0].Split(':').Last(), parts[1]), out var id) ? id : 0;
        }
        /// <summary>A text in a resource file: "@string/name" is looked up, anything else is the text itself.</summary>
        public string Text(string reference) => reference != null && reference.StartsWith("@string/") ? Value("string", reference[8..]) : reference;
        private string Value(string type, string name) => values.TryGetValue((type, name), out var v) ? v : throw new NotFoundException(type + "/" + name);

        public XDocument Xml(string type, int id)
        {
            if (!byId.TryGetValue(id, out var n) || n.Type != type) return null;
            var path = global::System.IO.Path.Combine(folder, type, n.Name + ".xml");
            return global::System.IO.File.Exists(path) ? XDocument.Load(path) : null;
        }

        public string GetString(int id) => Value("string", byId.TryGetValue(id, out var n) ? n.Name : throw new NotFoundException(id.ToString()));
        /// <summary>
        /// Only %s and %d, plain or numbered, become .NET placeholders ("%2$s" gives {1}); other
        /// specifiers such as %.2f, and %%, stay as literal text, while Android formats them.
        /// </summary>
        public string GetString(int id, params Java.Lang.Object[] args) => string.Format(JavaFormat(GetString(id)), args.Select(a => (object)a?.ToString()).ToArray());
        private static string JavaFormat(string format) { var i = 0; return TextPattern.Replace(format, @"%(\d+\$)?[sd]", m => "{" + (m.Groups[1].Success ? int.Parse(m.Groups[1].Value.TrimEnd('$')) - 1 : i++) + "}"); }
        public Java.Lang.ICharSequence GetText(int id) => new Java.Lang.String(GetString(id));
        public string[] GetStringArray(int id) => arrays.TryGetValue(NameOf(id) ?? "", out var a) ? a : throw new NotFoundException(id.ToString());
        public int[] GetIntArray(int id) => GetStringArray(id).Select(int.Parse).ToArray();
        public TypedArray ObtainTypedArray(int id) => new();
        public int GetColor(int id, Theme theme) => ParseColor(Value("color", NameOf(id)));
        public int GetColor(int id) => GetColor(id, null);
        public ColorStateList GetColorStateList(int id, Theme theme) => ColorStateList.ValueOf(new Color(GetColor(id)));
        public static int ParseColor(string text)
        {
            if (text.StartsWith("@color/")) return ParseColor(App.Platform.Resources.Value("color", text[7..]));
            var hex = text.TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(hex.Select(c => $"{c}{c}"));
            var v = Convert.ToUInt32(hex, 16);
            return (int)(hex.Length == 6 ? 0xff000000 | v : v);
        }
        /// <summary>
        /// The number is scaled by Density whatever its unit (px, sp, pt and so on), and an unknown
        /// id gives 0; Android converts each unit by its own rule and throws NotFoundException.
        /// </summary>
        public float GetDimension(int id) => values.TryGetValue(("dimen", NameOf(id) ?? ""), out var v) ? float.Parse(new string(v.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()), global::System.Globalization.CultureInfo.InvariantCulture) * DisplayMetrics.Density : 0;
        /// <summary>
        /// Truncates, while Android rounds to the nearest pixel and makes a nonzero size at least
        /// one pixel.
        /// </summary>
        public int GetDimensionPixelSize(int id) => (int)GetDimension(id);
        public int GetDimensionPixelOffset(int id) => (int)GetDimension(id);
        public int GetInteger(int id) => int.Parse(Value("integer", NameOf(id)));
        public bool GetBoolean(int id) => bool.Parse(Value("bool", NameOf(id)));
        /// <summary>
        /// No image is decoded: an animation-list file gives an empty AnimationDrawable and any
        /// other id a ResourceDrawable built from the id, while Android inflates or decodes the
        /// file.
        /// </summary>
        public Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) => Xml("drawable", id)?.Root?.Name.LocalName == "animation-list" ? new Graphics.Drawables.AnimationDrawable() : new Graphics.Drawables.ResourceDrawable(id);
        public Graphics.Drawables.Drawable GetDrawable(int id) => GetDrawable(id, null);
        public global::System.IO.Stream OpenRawResource(int id) => global::System.IO.File.OpenRead(global::System.IO.Directory.GetFiles(global::System.IO.Path.Combine(folder, "raw"), NameOf(id) + ".*").First());
        public Android.Views.Animations.Animation LoadAnimation(int id) => new Android.Views.Animations.Animation();

        public class Theme : Java.Lang.Object
        {
            /// <summary>
            /// Resolves no attribute, unlike Android: this always returns false, the styled arrays
            /// are empty and ApplyStyle does nothing.
            /// </summary>
            public bool ResolveAttribute(int resid, Util.TypedValue outValue, bool resolveRefs) => false;
            public TypedArray ObtainStyledAttributes(int[] attrs) => new();
            public TypedArray ObtainStyledAttributes(int resid, int[] attrs) => new();
            public void ApplyStyle(int resId, bool force) { }
        }
        public class NotFoundException : Java.Lang.RuntimeException { public NotFoundException(string name) : base("Resource not found: " + name) { } }
        public static Resources System => App.Platform.Resources;
    }

    public class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; } = Orientation.Portrait;
        public ScreenLayout ScreenLayout { get; set; } = ScreenLayout.SizeNormal;
        public UiMode UiMode { get; set; } = UiMode.NightNo;
        public int ScreenWidthDp { get; set; } = 411;
        public int ScreenHeightDp { get; set; } = 800;
        public int SmallestScreenWidthDp { get; set; } = 411;
        public float FontScale { get; set; } = 1;
        public int DensityDpi { get; set; } = 420;
        public Java.Util.Locale Locale { get; set; } = new("en");
        public void SetLocale(Java.Util.Locale locale) => Locale = locale;
    }
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }
    [Flags] public enum ScreenLayout { SizeMask = 15, SizeSmall = 1, SizeNormal = 2, SizeLarge = 3, SizeXlarge = 4 }
    [Flags] public enum UiMode { NightMask = 48, NightNo = 16, NightYes = 32, NightUndefined = 0 }

    public class ColorStateList : Java.Lang.Object
    {
        /// <summary>
        /// Only the last color is kept, and GetColorForState returns it for any state, while
        /// Android returns the color of the first matching state.
        /// </summary>
        public ColorStateList(int[][] states, int[] colors) { DefaultColor = colors.Length > 0 ? colors[^1] : 0; }
        public int DefaultColor { get; }
        public static ColorStateList ValueOf(Color color) => new(new[] { Array.Empty<int>() }, new[] { color.ToArgb() });
        public int GetColorForState(int[] stateSet, int defaultColor) => DefaultColor;
        public ColorStateList WithAlpha(int alpha) => ValueOf(new Color((DefaultColor & 0x00ffffff) | (alpha << 24)));
    }
    public class TypedArray : Java.Lang.Object
    {
        public int GetColor(int index, int defValue) => defValue;
        public int GetResourceId(int index, int defValue) => defValue;
        public string GetString(int index) => null;
        public bool GetBoolean(int index, bool defValue) => defValue;
        public int GetInt(int index, int defValue) => defValue;
        public int GetInteger(int index, int defValue) => defValue;
        public float GetDimension(int index, float defValue) => defValue;
        public float GetFloat(int index, float defValue) => defValue;
        public int GetDimensionPixelSize(int index, int defValue) => defValue;
        public Graphics.Drawables.Drawable GetDrawable(int index) => null;
        public ColorStateList GetColorStateList(int index) => null;
        public bool HasValue(int index) => false;
        public int Length() => 0;
        public void Recycle() { }
    }
    public class AssetManager : Java.Lang.Object
    {
        public global::System.IO.Stream Open(string fileName) => global::System.IO.File.OpenRead(global::System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
        public string[] List(string path) => global::System.IO.Directory.Exists(global::System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", path)) ? global::System.IO.Directory.GetFiles(global::System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", path)).Select(global::System.IO.Path.GetFileName).ToArray() : [];
    }
}

namespace Android.Util
{
    public interface IAttributeSet { int AttributeCount { get; } string GetAttributeName(int index); string GetAttributeValue(int index); string GetAttributeValue(string ns, string name); int GetAttributeResourceValue(string ns, string name, int defaultValue); bool GetAttributeBooleanValue(string ns, string name, bool defaultValue); }
    public sealed class AttributeSet : Java.Lang.Object, IAttributeSet
    {
        private readonly XAttribute[] attributes;
        internal AttributeSet(XElement e) { attributes = e.Attributes().Where(a => !a.IsNamespaceDeclaration).ToArray(); }
        public int AttributeCount => attributes.Length;
        public string GetAttributeName(int index) => attributes[index].Name.LocalName;
        public string GetAttributeValue(int index) => attributes[index].Value;
        public string GetAttributeValue(string ns, string name) => attributes.FirstOrDefault(a => a.Name.LocalName == name)?.Value;
        public int GetAttributeResourceValue(string ns, string name, int defaultValue) { var v = GetAttributeValue(ns, name); return v == null ? defaultValue : App.Platform.Resources.IdOf(v); }
        public bool GetAttributeBooleanValue(string ns, string name, bool defaultValue) { var v = GetAttributeValue(ns, name); return v == null ? defaultValue : v == "true"; }
    }
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 2.625f;
        public float ScaledDensity { get; set; } = 2.625f;
        public DisplayMetricsDensity DensityDpi { get; set; } = (DisplayMetricsDensity)420;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 2100;
        public float Xdpi { get; set; } = 420;
        public float Ydpi { get; set; } = 420;
    }
    public enum DisplayMetricsDensity { Low = 120, Medium = 160, Default = 160, Tv = 213, High = 240, Xhigh = 320, Xxhigh = 480, Xxxhigh = 640 }
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }
    public class TypedValue : Java.Lang.Object
    {
        public int Data { get; set; }
        public int ResourceId { get; set; }
        /// <summary>
        /// In and Mm fall to the point rule, value times Xdpi over 72, while Android scales inches
        /// by xdpi and millimetres by xdpi/25.4.
        /// </summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch { ComplexUnitType.Px => value, ComplexUnitType.Dip => value * metrics.Density, ComplexUnitType.Sp => value * metrics.ScaledDensity, _ => value * metrics.Xdpi / 72 };
        public static int ComplexToDimensionPixelSize(int data, DisplayMetrics metrics) => data;
    }
    public static partial class Log
    {
        public static readonly List<string> Lines = new();
        private static int Add(string level, string tag, string msg) { lock (Lines) Lines.Add($"{level}/{tag}: {msg}"); return 0; }
        public static int Debug(string tag, string msg) => Add("D", tag, msg);
        public static int Info(string tag, string msg) => Add("I", tag, msg);
        public static int Warn(string tag, string msg) => Add("W", tag, msg);
        public static int Error(string tag, string msg) => Add("E", tag, msg);
        public static int Verbose(string tag, string msg) => Add("V", tag, msg);
        public static int Debug(string tag, string format, params object[] args) => Add("D", tag, string.Format(format, args));
        public static int Error(string tag, string format, params object[] args) => Add("E", tag, string.Format(format, args));
        public static int Info(string tag, string format, params object[] args) => Add("I", tag, string.Format(format, args));
        public static int Warn(string tag, string format, params object[] args) => Add("W", tag, string.Format(format, args));
        public static int Error(string tag, Java.Lang.Throwable tr, string msg) => Add("E", tag, msg);
    }
    public class LruCache : Java.Lang.Object
    {
        private readonly LinkedList<(Java.Lang.Object Key, Java.Lang.Object Value)> entries = new();
        public LruCache(int maxSize) { MaxSize = maxSize; }
        public int MaxSize { get; }
        public int Size() => entries.Sum(e => SizeOf(e.Key, e.Value));
        protected virtual int SizeOf(Java.Lang.Object key, Java.Lang.Object value) => 1;
        public Java.Lang.Object Get(Java.Lang.Object key)
        {
            var node = entries.FirstOrDefault(e => Equals(e.Key.ToString(), key.ToString()));
            if (node.Key == null) return null;
            entries.Remove(node); entries.AddFirst(node); return node.Value;
        }
        public Java.Lang.Object Put(Java.Lang.Object key, Java.Lang.Object value)
        {
            var old = Remove(key);
            entries.AddFirst((key, value));
            // Eviction stops at one entry, so a single entry larger than MaxSize stays, where
            // Android would evict it as well.
            while (Size() > MaxSize && entries.Count > 1) { var last = entries.Last.Value; entries.RemoveLast(); EntryRemoved(true, last.Key, last.Value, null); }
            return old;
        }
        public Java.Lang.Object Remove(Java.Lang.Object key)
        {
            var node = entries.FirstOrDefault(e => Equals(e.Key.ToString(), key.ToString()));
            if (node.Key == null) return null;
            entries.Remove(node); return node.Value;
        }
        /// <summary>
        /// No EntryRemoved call is made here, unlike Android, which reports each evicted entry.
        /// </summary>
        public void EvictAll() => entries.Clear();
        protected virtual void EntryRemoved(bool evicted, Java.Lang.Object key, Java.Lang.Object oldValue, Java.Lang.Object newValue) { }
    }
    /// <summary>
    /// Flags are ignored: output is never wrapped and never URL-safe, unlike Android's Default
    /// (lines of 76 characters) and UrlSafe.
    /// </summary>
    public static class Base64 { public static byte[] Decode(string s, Base64Flags flags) => Convert.FromBase64String(s); public static string EncodeToString(byte[] b, Base64Flags flags) => Convert.ToBase64String(b); }
    [Flags] public enum Base64Flags { Default = 0, NoWrap = 2, UrlSafe = 8 }
    public static class Patterns { public static readonly Java.Util.Regex.Pattern WebUrl = new(@"^(https?://)?[\w.-]+(:\d+)?(/.*)?$"); }
}

namespace Java.Util.Regex
{
    public class Pattern : Java.Lang.Object
    {
        private readonly System.Text.RegularExpressions.Regex regex;
        public Pattern(string pattern) { regex = new(pattern); }
        /// <summary>
        /// IsMatch accepts a match anywhere in the input, while Java's matches() needs the whole
        /// input to match.
        /// </summary>
        public Matcher Matcher(string input) => new(regex.IsMatch(input));
    }
    public class Matcher : Java.Lang.Object { private readonly bool matches; internal Matcher(bool matches) { this.matches = matches; } public bool Matches() => matches; }
}
