// Stand-in for Android.Runtime and Android.OS of .NET for Android: the attributes the apps put on their
// classes, a main looper (one thread that runs posted work in order, with a SynchronizationContext),
// handlers and bundles.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable { IntPtr Handle { get; } }
    public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef, TransferGlobalRef }
    [AttributeUsage(AttributeTargets.All)] public sealed class GeneratedEnumAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class PreserveAttribute : Attribute { public bool AllMembers { get; set; } }
    [AttributeUsage(AttributeTargets.All)] public sealed class RegisterAttribute : Attribute { public RegisterAttribute(string name) { } public bool DoNotGenerateAcw { get; set; } }
    /// <summary>
    /// The few raw JNI calls apps make: a class looked up by name, a Java getter by name, and the
    /// getter called on an object by its handle, answered by the matching .NET property
    /// (getByteCount reads ByteCount).
    /// </summary>
    public static class JNIEnv
    {
        private static readonly ConcurrentDictionary<IntPtr, object> objects = new();
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, object> handles = new();
        private static readonly ConcurrentDictionary<IntPtr, string> names = new();
        private static long next;

        internal static IntPtr HandleOf(object o)
        {
            return (IntPtr)handles.GetValue(o, x => { var n = (IntPtr)Interlocked.Increment(ref next); objects[n] = new WeakReference(x); return n; });
        }
        private static IntPtr Name(string name) { var n = (IntPtr)Interlocked.Increment(ref next); names[n] = name; return n; }
        public static IntPtr FindClass(string name) => Name(name);
        /// <summary>
        /// Neither the class nor the signature is checked, and each call makes a new handle that
        /// CallIntMethod reads by name.
        /// </summary>
        public static IntPtr GetMethodID(IntPtr klass, string name, string signature) => Name(name);
        public static int CallIntMethod(IntPtr handle, IntPtr method)
        {
            var target = (objects[handle] as WeakReference)?.Target ?? throw new InvalidOperationException("no object for handle");
            var getter = names[method];
            var property = getter.StartsWith("get") ? char.ToUpperInvariant(getter[3]) + getter[4..] : getter;
            return Convert.ToInt32(target.GetType().GetProperty(property)!.GetValue(target));
        }
    }
    public static class ResourceIdManager { public static void UpdateIdValues() { } }
    public class JavaList<T> : Java.Lang.Object, IList<T>, IReadOnlyList<T>
    {
        private readonly List<T> items;
        public JavaList() { items = new(); }
        public JavaList(IEnumerable<T> items) { this.items = new(items); }
        public T this[int index] { get => items[index]; set => items[index] = value; }
        public int Count => items.Count;
        public bool IsReadOnly => false;
        public void Add(T item) => items.Add(item);
        public void Clear() => items.Clear();
        public bool Contains(T item) => items.Contains(item);
        public void CopyTo(T[] array, int index) => items.CopyTo(array, index);
        public int IndexOf(T item) => items.IndexOf(item);
        public void Insert(int index, T item) => items.Insert(index, item);
        public bool Remove(T item) => items.Remove(item);
        public void RemoveAt(int index) => items.RemoveAt(index);
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
    public class JavaDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IJavaObject
    {
        public IntPtr Handle => IntPtr.Zero;
        public void Dispose() { }
    }
    public static class Extensions { public static T JavaCast<T>(this IJavaObject instance) where T : class => instance as T; }
}

namespace Android.OS
{
    public enum BuildVersionCodes { Base = 1, Lollipop = 21, M = 23, N = 24, N_Mr1 = 25, O = 26, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33, UpsideDownCake = 34 }
    public static class Build
    {
        public static string Manufacturer => "stand-in";
        public static string Model => "stand-in";
        public static string Brand => "stand-in";
        public static string Device => "stand-in";
        public static class VERSION { public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake; public static string Release => "14"; }
    }

    /// <summary>The main thread: work posted to it runs in order on one thread, which is also the
    /// synchronization context of that thread (awaits in activity code come back to it).</summary>
    public sealed class Looper : Java.Lang.Object
    {
        private readonly BlockingCollection<Action> queue = new();
        private readonly System.Threading.Thread thread;
        private static readonly Lazy<Looper> main = new(() => new Looper());
        public static event Action<Exception> UnhandledException;

        private Looper()
        {
            thread = new System.Threading.Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }
        public static Looper MainLooper => main.Value;
        /// <summary>
        /// Only the main looper exists, so any other thread gets null, where Android returns that
        /// thread's own looper if it prepared one.
        /// </summary>
        public static Looper MyLooper() => main.IsValueCreated && main.Value.IsCurrentThread ? main.Value : null;
        public bool IsCurrentThread => System.Threading.Thread.CurrentThread == thread;
        public System.Threading.Thread Thread => thread;
        internal void Post(Action action) => queue.Add(action);

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperContext(this));
            foreach (var action in queue.GetConsumingEnumerable())
            {
                // An exception goes to UnhandledException and the loop goes on, where on Android
                // it ends the app.
                try { action(); }
                catch (Exception e) { UnhandledException?.Invoke(e); }
            }
        }

        /// <summary>Runs the function on the main thread and waits for its result.</summary>
        public static T Run<T>(Func<T> function)
        {
            if (MainLooper.IsCurrentThread) return function();
            var done = new TaskCompletionSourceHolder<T>();
            MainLooper.Post(() => { try { done.Source.SetResult(function()); } catch (Exception e) { done.Source.SetException(e); } });
            return done.Source.Task.GetAwaiter().GetResult();
        }
        public static void Run(Action action) => Run(() => { action(); return 0; });

        private sealed class TaskCompletionSourceHolder<T> { public readonly System.Threading.Tasks.TaskCompletionSource<T> Source = new(); }
        private sealed class LooperContext(Looper looper) : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) { if (looper.IsCurrentThread) d(state); else Looper.Run(() => d(state)); }
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        private readonly Looper looper;
        /// <summary>
        /// Always the main looper, while Android's parameterless Handler takes the calling thread's
        /// looper.
        /// </summary>
        public Handler() : this(Looper.MainLooper) { }
        public Handler(Looper looper) { this.looper = looper ?? Looper.MainLooper; }
        public bool Post(Action action) { looper.Post(action); return true; }
        public bool Post(Java.Lang.IRunnable runnable) => Post(runnable.Run);
        public bool PostDelayed(Action action, long delayMillis)
        {
            // The delay cannot be cancelled: RemoveCallbacks and RemoveCallbacksAndMessages do
            // nothing, so posted work still runs, unlike on Android.
            System.Threading.Tasks.Task.Delay((int)delayMillis).ContinueWith(_ => looper.Post(action));
            return true;
        }
        public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis) => PostDelayed(runnable.Run, delayMillis);
        public void RemoveCallbacks(Java.Lang.IRunnable runnable) { }
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) { }
    }

    public interface IParcelable { }
    public class Parcel : Java.Lang.Object { }

    /// <summary>A string-keyed bag of values (intent extras, saved instance state, arguments).</summary>
    public class Bundle : Java.Lang.Object, IParcelable
    {
        /// <summary>
        /// A new empty Bundle on each read, where Android shares one immutable Bundle.EMPTY.
        /// </summary>
        public static Bundle Empty => new();
        private readonly Dictionary<string, object> values = new();
        public Bundle() { }
        public Bundle(Bundle other) { if (other != null) foreach (var kv in other.values) values[kv.Key] = kv.Value; }
        public ICollection<string> KeySet() => values.Keys;
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public bool IsEmpty => values.Count == 0;
        public int Size() => values.Count;
        public void Remove(string key) => values.Remove(key);
        public void Clear() => values.Clear();
        public void PutAll(Bundle bundle) { foreach (var kv in bundle.values) values[kv.Key] = kv.Value; }
        internal void Put(string key, object value) => values[key] = value;
        public object Get(string key) => values.TryGetValue(key, out var v) ? v : null;
        private T Get<T>(string key, T fallback) => values.TryGetValue(key, out var v) && v is T t ? t : fallback;
        public void PutString(string key, string value) => Put(key, value);
        public void PutInt(string key, int value) => Put(key, value);
        public void PutLong(string key, long value) => Put(key, value);
        public void PutBoolean(string key, bool value) => Put(key, value);
        public void PutDouble(string key, double value) => Put(key, value);
        public void PutFloat(string key, float value) => Put(key, value);
        public void PutBundle(string key, Bundle value) => Put(key, value);
        public void PutStringArray(string key, string[] value) => Put(key, value);
        public void PutStringArrayList(string key, IList<string> value) => Put(key, value);
        public void PutIntArray(string key, int[] value) => Put(key, value);
        public void PutParcelable(string key, IParcelable value) => Put(key, value);
        public void PutParcelableArray(string key, IParcelable[] value) => Put(key, value);
        public void PutParcelableArrayList(string key, IList<IParcelable> value) => Put(key, value);
        public void PutSerializable(string key, object value) => Put(key, value);
        public void PutByteArray(string key, byte[] value) => Put(key, value);
        public string GetString(string key) => Get<string>(key, null);
        public string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public int GetInt(string key) => Get(key, 0);
        public int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public long GetLong(string key) => Get(key, 0L);
        public long GetLong(string key, long defaultValue) => Get(key, defaultValue);
        public bool GetBoolean(string key) => Get(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Get(key, defaultValue);
        public double GetDouble(string key) => Get(key, 0d);
        public float GetFloat(string key) => Get(key, 0f);
        public Bundle GetBundle(string key) => Get<Bundle>(key, null);
        public string[] GetStringArray(string key) => Get<string[]>(key, null);
        public IList<string> GetStringArrayList(string key) => Get<IList<string>>(key, null);
        public int[] GetIntArray(string key) => Get<int[]>(key, null);
        public byte[] GetByteArray(string key) => Get<byte[]>(key, null);
        public Java.Lang.Object GetParcelable(string key) => Get<Java.Lang.Object>(key, null);
        public T GetParcelable<T>(string key) where T : class => Get<object>(key, null) as T;
        public Java.Lang.Object GetParcelable(string key, Java.Lang.Class clazz) => GetParcelable(key);
        public object GetSerializable(string key) => Get<object>(key, null);
    }

    public sealed class PowerManager : Java.Lang.Object { public bool IsInteractive => true; }
    /// <summary>
    /// Public directories are folders under the system temp path rather than device storage.
    /// </summary>
    public class Environment { public static string DirectoryDcim => "DCIM"; public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new(System.IO.Path.Combine(System.IO.Path.GetTempPath(), type)); public static Java.IO.File ExternalStorageDirectory => new(System.IO.Path.GetTempPath()); public static string DirectoryPictures => "Pictures"; public static string DirectoryDownloads => "Download"; public static string DirectoryDocuments => "Documents"; }
    /// <summary>
    /// KillProcess does nothing here.
    /// </summary>
    public static class Process { public static int MyPid() => System.Environment.ProcessId; public static void KillProcess(int pid) { } }
    public class CancellationSignal : Java.Lang.Object { }
    public class ParcelFileDescriptor : Java.Lang.Object { public ParcelFileDescriptor(string path) { Path = path; } public string Path { get; } public int Fd => 0; public Java.IO.FileDescriptor FileDescriptor => new(Path); public void Close() { } }
    public class VibratorManager : Java.Lang.Object { public Vibrator DefaultVibrator { get; } = new(); }
    public class Vibrator : Java.Lang.Object { public bool HasVibrator => false; public void Vibrate(long milliseconds) { } public void Vibrate(VibrationEffect effect) { } }
    public class VibrationEffect : Java.Lang.Object { public static VibrationEffect CreateOneShot(long milliseconds, int amplitude) => new(); public const int DefaultAmplitude = -1; }
    /// <summary>
    /// Both read TickCount64, so uptime also counts sleep, while Android's UptimeMillis stops
    /// during deep sleep.
    /// </summary>
    public class SystemClock { public static long ElapsedRealtime() => System.Environment.TickCount64; public static long UptimeMillis() => System.Environment.TickCount64; }
}

namespace Android
{
    /// <summary>The platform's own resource ids that the apps name.</summary>
    public static class Resource
    {
        public static class Attribute { public const int StateEnabled = 16842910, StateFocused = 16842908, StatePressed = 16842919, StateChecked = 16842912, StateSelected = 16842913, StateActivated = 16843518, SelectableItemBackground = 16843534, ColorAccent = 16843829, ColorPrimary = 16843827, TextColorPrimary = 16842806; }
        public static class Id { public const int Home = 16908332, Content = 16908290, Text1 = 16908308, List = 16908298; }
        public static class Layout { public const int SimpleListItem1 = 17367043, SimpleSpinnerItem = 17367048, SimpleSpinnerDropDownItem = 17367049; }
        public static class Color { public const int White = 17170443, Black = 17170444, Transparent = 17170445; }
    }
}
