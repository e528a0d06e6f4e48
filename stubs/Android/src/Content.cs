// Stand-in for Android.Content: contexts, intents and their extras, broadcasts between the app's own
// receivers, shared preferences kept in memory per name, resources read from the app's generated
// Resource class and its res/ files.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;

namespace Android.Content
{
    /// <summary>Managed app configuration (device-management restrictions); holds what a test puts in.</summary>
    public class RestrictionsManager : Java.Lang.Object { public Android.OS.Bundle ApplicationRestrictions { get; set; } = new(); }
    public static class ContentUris { public static Android.Net.Uri WithAppendedId(Android.Net.Uri uri, long id) => Android.Net.Uri.Parse(uri + "/" + id); }
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification", ConnectivityService = "connectivity", AudioService = "audio",
            VibratorService = "vibrator", InputMethodService = "input_method", LocationService = "location", PowerService = "power",
            BluetoothService = "bluetooth", ClipboardService = "clipboard", LayoutInflaterService = "layout_inflater",
            WindowService = "window", ActivityService = "activity", KeyguardService = "keyguard", VibratorManagerService = "vibrator_manager", RestrictionsService = "restrictions";
        public const int ReceiverExported = 2, ReceiverNotExported = 4;
        public virtual Context ApplicationContext => Platform.Application;
        public virtual Res.Resources Resources => Platform.Resources;
        /// <summary>
        /// Each read gives a new, empty theme, unlike Android, which returns the theme belonging to
        /// this context.
        /// </summary>
        public virtual Res.Resources.Theme Theme => new();
        public virtual string PackageName => Platform.PackageName;
        public virtual PM.PackageManager PackageManager => new();
        public virtual PM.ApplicationInfo ApplicationInfo => new() { PackageName = PackageName };
        public virtual Java.IO.File FilesDir => Platform.Folder("files");
        public virtual Java.IO.File CacheDir => Platform.Folder("cache");
        public virtual Java.IO.File GetExternalFilesDir(string type) => Platform.Folder("external/" + type);
        public virtual Java.IO.File GetDir(string name, FileCreationMode mode) => Platform.Folder(name);
        public virtual Java.IO.File GetDatabasePath(string name) => new(System.IO.Path.Combine(Platform.Folder("databases").Path, name));
        public virtual Res.AssetManager Assets => new();
        public virtual ContentResolver ContentResolver => new();
        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] args) => Resources.GetString(resId, args);
        public Res.ColorStateList GetColorStateList(int resId) => Resources.GetColorStateList(resId, null);
        public int GetColor(int resId) => Resources.GetColor(resId);
        public Graphics.Drawables.Drawable GetDrawable(int resId) => Resources.GetDrawable(resId);
        public Java.Lang.ICharSequence GetText(int resId) => new Java.Lang.String(GetString(resId));
        public virtual object GetSystemService(string name) => Platform.GetSystemService(name);
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);
        public virtual void StartActivity(Intent intent) => Platform.StartActivity(this, intent, null);
        public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));
        /// <summary>
        /// The options bundle is dropped in this stub, unlike Android, which applies the launch
        /// options to the started activity.
        /// </summary>
        public virtual void StartActivity(Intent intent, Bundle options) => StartActivity(intent);
        public virtual ComponentName StartService(Intent intent) => Platform.StartService(intent);
        /// <summary>
        /// Gives true in every case, unlike Android, which gives false when no matching service was
        /// running.
        /// </summary>
        public virtual bool StopService(Intent intent) => true;
        public virtual void SendBroadcast(Intent intent) => Platform.SendBroadcast(this, intent, false);
        /// <summary>
        /// The receiver permission is ignored here, while Android delivers only to receivers that
        /// hold it.
        /// </summary>
        public virtual void SendOrderedBroadcast(Intent intent, string receiverPermission) => Platform.SendBroadcast(this, intent, true);
        /// <summary>
        /// Gives null even for sticky broadcasts, unlike Android, which returns the last sticky
        /// intent that matches the filter.
        /// </summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { Platform.RegisterReceiver(receiver, filter); return null; }
        /// <summary>
        /// The flags are dropped in this stub, unlike Android, where the exported and not-exported
        /// flags decide which senders can reach the receiver.
        /// </summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ActivityFlags flags) => RegisterReceiver(receiver, filter);
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ReceiverFlags flags) => RegisterReceiver(receiver, filter);
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => Platform.UnregisterReceiver(receiver);
        public virtual PM.Permission CheckSelfPermission(string permission) => Platform.Granted(permission) ? PM.Permission.Granted : PM.Permission.Denied;
        /// <summary>
        /// Every overload gives an empty array and ignores the attributes asked for, unlike
        /// Android, which fills them from the theme and styles.
        /// </summary>
        public Res.TypedArray ObtainStyledAttributes(int[] attrs) => new();
        public Res.TypedArray ObtainStyledAttributes(Util.IAttributeSet set, int[] attrs) => new();
        public Res.TypedArray ObtainStyledAttributes(Util.IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new();
        public Res.TypedArray ObtainStyledAttributes(int resId, int[] attrs) => new();
    }
    [Flags] public enum ReceiverFlags { Exported = 2, NotExported = 4 }
    public enum FileCreationMode { Private = 0, Append = 32768 }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        public ContextWrapper(Context baseContext) { BaseContext = baseContext; }
        public Context BaseContext { get; }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string packageName, string className) { PackageName = packageName; ClassName = className; }
        public ComponentName(Context context, Type type) : this(context.PackageName, type.FullName) { Type = type; }
        public ComponentName(Context context, Java.Lang.Class type) : this(context, type.Type) { }
        public string PackageName { get; }
        public string ClassName { get; }
        internal Type Type { get; }
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000, IncludeStoppedPackages = 0x20, ClearTask = 0x8000, ClearTop = 0x4000000, SingleTop = 0x20000000, NoHistory = 0x40000000,
        ReorderToFront = 0x20000, GrantReadUriPermission = 1, GrantWriteUriPermission = 2, NoAnimation = 0x10000,
        ExcludeFromRecents = 0x800000, ResetTaskIfNeeded = 0x200000, BroughtToFront = 0x400000, ForwardResult = 0x2000000,
        LaunchedFromHistory = 0x100000, ReceiverForeground = 0x10000000
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW", ActionMain = "android.intent.action.MAIN",
            ActionSend = "android.intent.action.SEND", ActionGetContent = "android.intent.action.GET_CONTENT",
            ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT", ActionPick = "android.intent.action.PICK",
            CategoryDefault = "android.intent.category.DEFAULT", CategoryBrowsable = "android.intent.category.BROWSABLE",
            CategoryLauncher = "android.intent.category.LAUNCHER", CategoryOpenable = "android.intent.category.OPENABLE",
            ExtraStream = "android.intent.extra.STREAM", ExtraText = "android.intent.extra.TEXT", ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE",
            ExtraMimeTypes = "android.intent.extra.MIME_TYPES", ActionBootCompleted = "android.intent.action.BOOT_COMPLETED",
            ActionScreenOff = "android.intent.action.SCREEN_OFF", ActionScreenOn = "android.intent.action.SCREEN_ON", ActionDial = "android.intent.action.DIAL",
            ExtraEmail = "android.intent.extra.EMAIL", ExtraSubject = "android.intent.extra.SUBJECT", ActionSendto = "android.intent.action.SENDTO";
        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context context, Type type) { Component = new ComponentName(context, type); }
        public Intent(Context context, Java.Lang.Class type) : this(context, type.Type) { }
        public Intent(Intent other)
        {
            Action = other.Action; Data = other.Data; Component = other.Component; Flags = other.Flags; Type = other.Type;
            // Package, Categories and ClipData are not copied here, unlike Android's copy
            // constructor, which carries them over.
            if (other.extras != null) extras = new Bundle(other.extras);
        }
        private Bundle extras;
        public string Action { get; set; }
        public Net.Uri Data { get; set; }
        public string DataString => Data?.ToString();
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public ComponentName Component { get; set; }
        public string Package { get; set; }
        public ICollection<string> Categories { get; } = new List<string>();
        public Bundle Extras => extras;
        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Net.Uri uri) { Data = uri; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Net.Uri uri, string type) { Data = uri; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { Categories.Add(category); return this; }
        public Intent SetPackage(string package) { Package = package; return this; }
        public Intent SetClass(Context context, Type type) { Component = new ComponentName(context, type); return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        private Intent Put(string key, object value) { (extras ??= new Bundle()).Put(key, value); return this; }
        public Intent PutExtra(string key, string value) => Put(key, value);
        public Intent PutExtra(string key, int value) => Put(key, value);
        public Intent PutExtra(string key, long value) => Put(key, value);
        public Intent PutExtra(string key, bool value) => Put(key, value);
        public Intent PutExtra(string key, double value) => Put(key, value);
        public Intent PutExtra(string key, Bundle value) => Put(key, value);
        public Intent PutExtra(string key, string[] value) => Put(key, value);
        public Intent PutExtra(string key, byte[] value) => Put(key, value);
        public Intent PutExtra(string key, bool[] value) => Put(key, value);
        public Intent PutExtra(string key, int[] value) => Put(key, value);
        public Intent PutExtra(string key, float[] value) => Put(key, value);
        public Intent PutExtra(string key, float value) => Put(key, value);
        public Intent PutExtra(string key, IParcelable value) => Put(key, value);
        public Intent PutExtras(Bundle bundle) { (extras ??= new Bundle()).PutAll(bundle); return this; }
        public Intent PutStringArrayListExtra(string key, IList<string> value) => Put(key, value);
        public bool HasExtra(string key) => extras?.ContainsKey(key) ?? false;
        public string GetStringExtra(string key) => extras?.GetString(key);
        public int GetIntExtra(string key, int defaultValue) => extras?.GetInt(key, defaultValue) ?? defaultValue;
        public long GetLongExtra(string key, long defaultValue) => extras?.GetLong(key, defaultValue) ?? defaultValue;
        public bool GetBooleanExtra(string key, bool defaultValue) => extras?.GetBoolean(key, defaultValue) ?? defaultValue;
        public double GetDoubleExtra(string key, double defaultValue) => extras != null && extras.ContainsKey(key) ? extras.GetDouble(key) : defaultValue;
        public Bundle GetBundleExtra(string key) => extras?.GetBundle(key);
        public string[] GetStringArrayExtra(string key) => extras?.GetStringArray(key);
        public IList<string> GetStringArrayListExtra(string key) => extras?.GetStringArrayList(key);
        public byte[] GetByteArrayExtra(string key) => extras?.GetByteArray(key);
        public Java.Lang.Object GetParcelableExtra(string key) => extras?.GetParcelable(key);
        /// <summary>
        /// The class argument is ignored, while Android gives null when the stored value is not of
        /// that class.
        /// </summary>
        public Java.Lang.Object GetParcelableExtra(string key, Java.Lang.Class clazz) => extras?.GetParcelable(key);
        public void RemoveExtra(string key) => extras?.Remove(key);
        /// <summary>
        /// Gives the explicit component, or null, without asking the package manager. Android
        /// instead resolves an implicit intent to a matching activity.
        /// </summary>
        public ComponentName ResolveActivity(PM.PackageManager pm) => Component;
        /// <summary>
        /// Both overloads return the target itself, unlike Android, which wraps it in a new chooser
        /// intent with the target as an extra.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title) => target;
        public static Intent CreateChooser(Intent target, Java.Lang.ICharSequence title) => target;
        public ClipData ClipData { get; set; }
    }

    public class ClipData : Java.Lang.Object
    {
        /// <summary>
        /// Always empty in this stub, whereas Android's ClipData holds the items it was built with.
        /// </summary>
        public int ItemCount => 0;
        public Item GetItemAt(int index) => null;
        public class Item : Java.Lang.Object { public Net.Uri Uri { get; set; } }
    }

    public class IntentFilter : Java.Lang.Object
    {
        private readonly List<string> actions = new();
        public IntentFilter() { }
        public IntentFilter(string action) { actions.Add(action); }
        public void AddAction(string action) => actions.Add(action);
        /// <summary>
        /// The category is discarded, unlike Android, which records it and uses it when matching
        /// intents.
        /// </summary>
        public void AddCategory(string category) { }
        public bool HasAction(string action) => actions.Contains(action);
        public int Priority { get; set; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
        /// <summary>Whether this receiver stopped the ordered broadcast it is handling.</summary>
        public bool AbortBroadcast { get; set; }
        public void InvokeAbortBroadcast() => AbortBroadcast = true;
        public void ClearAbortBroadcast() => AbortBroadcast = false;
        /// <summary>
        /// The pending result's Finish does nothing here. In Android, Finish ends the asynchronous
        /// broadcast and passes on its result.
        /// </summary>
        public PendingResult GoAsync() => new();
        public class PendingResult : Java.Lang.Object { public void Finish() { } }
    }

    public interface ISharedPreferences : IDisposable
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        string GetString(string key, string defValue);
        ICollection<string> GetStringSet(string key, ICollection<string> defValues);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        float GetFloat(string key, float defValue);
        bool GetBoolean(string key, bool defValue);
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }
    public interface ISharedPreferencesOnSharedPreferenceChangeListener { void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key); }
    public interface ISharedPreferencesEditor : IDisposable
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    /// <summary>Shared preferences of the process, one store per name (a device keeps them in a file).</summary>
    public sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> stores = new();
        private readonly Dictionary<string, object> values = new();
        private readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners = new();
        public static SharedPreferences Get(string name) { lock (stores) return stores.TryGetValue(name ?? "", out var s) ? s : stores[name ?? ""] = new SharedPreferences(); }
        public static void ClearAll() { lock (stores) stores.Clear(); }
        public IDictionary<string, object> All { get { lock (values) return new Dictionary<string, object>(values); } }
        public bool Contains(string key) { lock (values) return values.ContainsKey(key); }
        private T Read<T>(string key, T defValue) { lock (values) return values.TryGetValue(key, out var v) && v is T t ? t : defValue; }
        public string GetString(string key, string defValue) => Read(key, defValue);
        public ICollection<string> GetStringSet(string key, ICollection<string> defValues) => Read(key, defValues);
        public int GetInt(string key, int defValue) => Read(key, defValue);
        public long GetLong(string key, long defValue) => Read(key, defValue);
        public float GetFloat(string key, float defValue) => Read(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) => listeners.Add(listener);
        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) => listeners.Remove(listener);
        public ISharedPreferencesEditor Edit() => new Editor(this);

        private sealed class Editor(SharedPreferences store) : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly Dictionary<string, object> changes = new();
            private bool clear;
            private ISharedPreferencesEditor Put(string key, object value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => Put(key, values?.ToList());
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) => Put(key, null);
            public ISharedPreferencesEditor Clear() { clear = true; return this; }
            public bool Commit()
            {
                lock (store.values)
                {
                    if (clear) store.values.Clear();
                    foreach (var kv in changes) { if (kv.Value == null) store.values.Remove(kv.Key); else store.values[kv.Key] = kv.Value; }
                }
                // Listeners are called at once on the committing thread, once for every key put,
                // even when its value did not change. Android reports only keys whose value
                // actually changed, and it reports them on the main thread.
                foreach (var key in changes.Keys) foreach (var l in store.listeners.ToList()) l.OnSharedPreferenceChanged(store, key);
                changes.Clear();
                return true;
            }
            public void Apply() => Commit();
        }
    }

    public interface IDialogInterface { void Cancel(); void Dismiss(); }
    public interface IDialogInterfaceOnClickListener { void OnClick(IDialogInterface dialog, int which); }
    public interface IDialogInterfaceOnCancelListener { void OnCancel(IDialogInterface dialog); }
    public interface IDialogInterfaceOnDismissListener { void OnDismiss(IDialogInterface dialog); }
    public class DialogClickEventArgs : EventArgs { public DialogClickEventArgs(int which) { Which = which; } public int Which { get; } }
    public class ActivityNotFoundException : Java.Lang.RuntimeException { public ActivityNotFoundException() { } public ActivityNotFoundException(string message) : base(message) { } }

    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>
        /// Both streams open the URI path as a local file, unlike Android, which resolves content
        /// URIs through their provider.
        /// </summary>
        public System.IO.Stream OpenInputStream(Net.Uri uri) => System.IO.File.OpenRead(uri.Path);
        public System.IO.Stream OpenOutputStream(Net.Uri uri) => System.IO.File.Create(uri.Path);
        /// <summary>A new file in the media store, under the display name given.</summary>
        public Net.Uri Insert(Net.Uri uri, ContentValues values) => Net.Uri.Parse("file://" + System.IO.Path.Combine(App.Platform.Folder("media/" + Guid.NewGuid().ToString("N")).Path,
            values.Get(Provider.MediaStore.MediaColumns.DisplayName) as string ?? "file"));
        /// <summary>
        /// Returns 1 whether or not a file existed, unlike Android, which returns the number of
        /// rows deleted.
        /// </summary>
        public int Delete(Net.Uri uri, string where, string[] args) { if (System.IO.File.Exists(uri.Path)) System.IO.File.Delete(uri.Path); return 1; }
        public OS.ParcelFileDescriptor OpenFileDescriptor(Net.Uri uri, string mode) => new(uri.Path);
        public OS.ParcelFileDescriptor OpenFile(Net.Uri uri, string mode, OS.CancellationSignal signal) => new(uri.Path);
        /// <summary>
        /// Always null here, while Android returns the MIME type the provider reports.
        /// </summary>
        public string GetType(Net.Uri uri) => null;
        /// <summary>The row of a file in the media store (its name and size); none for any other.</summary>
        public Database.ICursor Query(Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) =>
            uri.Path.StartsWith(App.Platform.Folder("media").Path) && System.IO.File.Exists(uri.Path) ? new Row(new System.IO.FileInfo(uri.Path), projection) : null;
        private sealed class Row(System.IO.FileInfo file, string[] projection) : Database.ICursor
        {
            private readonly string[] columns = projection ?? [Provider.OpenableColumns.DisplayName, Provider.OpenableColumns.Size];
            public bool MoveToFirst() => true; public bool MoveToNext() => false; public int Count => 1; public void Close() { } public void Dispose() { }
            public int GetColumnIndex(string name) => Array.IndexOf(columns, name);
            public string GetString(int index) => columns[index] == Provider.OpenableColumns.DisplayName ? file.Name : columns[index] == Provider.OpenableColumns.Size ? file.Length.ToString() : null;
            public long GetLong(int index) => long.TryParse(GetString(index), out var value) ? value : 0;
            public int GetInt(int index) => (int)GetLong(index);
        }
        /// <summary>
        /// Does nothing in this stub, unlike Android, which keeps the URI grant across restarts.
        /// </summary>
        public void TakePersistableUriPermission(Net.Uri uri, ActivityFlags flags) { }
    }
    public class ContentValues : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new();
        public void Put(string key, string value) => values[key] = value; public void Put(string key, int value) => values[key] = value; public void Put(string key, long value) => values[key] = value;
        public object Get(string key) => values.GetValueOrDefault(key);
    }
    public class ClipboardManager : Android.Text.ClipboardManager { public ClipData PrimaryClip { get; set; } }
}

namespace Android.Database
{
    public interface ICursor : IDisposable { bool MoveToFirst(); bool MoveToNext(); int Count { get; } int GetColumnIndex(string name); string GetString(int index); int GetInt(int index); long GetLong(int index); void Close(); }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
    [Flags] public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400, KeyboardHidden = 0x20, Keyboard = 0x10, Locale = 4, UiMode = 0x200, ScreenLayout = 0x100, SmallestScreenSize = 0x800, Density = 0x1000, LayoutDirection = 0x2000, FontScale = 0x40000000 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, FullSensor = 10, Locked = 14, FullUser = 13 }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
    [Flags] public enum PackageInfoFlags { Activities = 1, MetaData = 128, MatchDefaultOnly = 65536, UriPermissionPatterns = 2048 }
    [Flags] public enum ApplicationInfoFlags { Debuggable = 2 }
    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureCamera = "android.hardware.camera", FeatureCameraAny = "android.hardware.camera.any", FeatureNfc = "android.hardware.nfc", FeatureBluetoothLe = "android.hardware.bluetooth_le";
        /// <summary>
        /// Every package name gets the fixed version "1.0" and code 1. Android, by contrast, throws
        /// NameNotFoundException for a package that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => new() { PackageName = packageName, VersionName = "1.0", VersionCode = 1 };
        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);
        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags) => new() { PackageName = packageName };
        /// <summary>
        /// Always null here, whereas Android returns the launcher intent of an installed package.
        /// </summary>
        public Intent GetLaunchIntentForPackage(string packageName) => null;
        public bool HasSystemFeature(string name) => App.Platform.Features.Contains(name);
        /// <summary>
        /// Always an empty list in this stub, while Android lists the activities able to handle the
        /// intent.
        /// </summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) => new List<ResolveInfo>();
        public ProviderInfo ResolveContentProvider(string authority, PackageInfoFlags flags) => new() { Authority = authority };
        public IList<ApplicationInfo> GetInstalledApplications(PackageInfoFlags flags) => new List<ApplicationInfo>();
        /// <summary>
        /// Always null here, unlike Android, which returns the best matching activity when one
        /// exists.
        /// </summary>
        public ResolveInfo ResolveActivity(Intent intent, PackageInfoFlags flags) => null;
        public class NameNotFoundException : Java.Lang.Exception { }
    }
    public class PackageInfo : Java.Lang.Object { public string PackageName { get; set; } public string VersionName { get; set; } public int VersionCode { get; set; } public long LongVersionCode => VersionCode; }
    public class ApplicationInfo : Java.Lang.Object { public string PackageName { get; set; } public ApplicationInfoFlags Flags { get; set; } public Bundle MetaData { get; set; } = new(); public string DataDir => Platform.Folder("data").Path; }
    public class ResolveInfo : Java.Lang.Object { }
    public class ProviderInfo : Java.Lang.Object { public string Authority { get; set; } }
}
