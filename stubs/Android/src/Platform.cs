// The device side of the Android stand-in: it creates the app's Application, keeps the activity stack
// and drives each activity through its lifecycle on the main looper (a start or a finish runs after
// the callback that asked for it, as on a device), hands results back to the caller, delivers
// broadcasts to the registered receivers, answers permission requests and holds the system services.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public static class Platform
    {
        private static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> receivers = new();
        private static readonly Dictionary<string, object> services = new();
        private static string dataFolder;

        public static Application Application { get; private set; }
        public static Assembly AppAssembly { get; private set; }
        public static string PackageName { get; private set; } = "app";
        public static Content.Res.Resources Resources { get; private set; }
        public static List<Activity> Activities { get; } = new();
        public static List<Activity> Finished { get; } = new();
        public static List<Dialog> Dialogs { get; } = new();
        public static List<Application.IActivityLifecycleCallbacks> LifecycleCallbacks { get; } = new();
        public static List<Service> Services { get; } = new();
        /// <summary>Permissions the user refuses when asked (all others are granted).</summary>
        public static HashSet<string> RefusedPermissions { get; } = new();
        private static readonly HashSet<string> granted = new();
        /// <summary>The device's hardware features (camera, NFC, ...); none unless a test adds them.</summary>
        public static HashSet<string> Features { get; } = new();
        public static Activity Top => Activities.LastOrDefault();

        /// <summary>Starts the app: its Application class (the one marked [Application]) is created on the main looper.</summary>
        public static TApp Start<TApp>(string packageName) where TApp : Application, new()
        {
            // A new start is a fresh install: nothing running, nothing kept from an earlier start.
            Looper.Run(() =>
            {
                Activities.Clear(); Finished.Clear(); Dialogs.Clear(); LifecycleCallbacks.Clear(); Services.Clear();
                lock (receivers) receivers.Clear();
                lock (services) services.Clear();
                granted.Clear(); RefusedPermissions.Clear(); Features.Clear();
                SharedPreferences.ClearAll();
            });
            AppAssembly = typeof(TApp).Assembly;
            PackageName = packageName;
            dataFolder = System.IO.Directory.CreateTempSubdirectory("android-" + packageName).FullName;
            Resources = new Content.Res.Resources(AppAssembly, System.IO.Path.Combine(System.IO.Path.GetDirectoryName(AppAssembly.Location), "res"));
            return Looper.Run(() => { var app = new TApp(); Application = app; app.OnCreate(); return app; });
        }

        /// <summary>Starts the activity the launcher names: the one marked MainLauncher.</summary>
        public static void Launch()
        {
            var main = AppAssembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Post(() => StartNow(null, new Intent(Application, main) { Flags = ActivityFlags.NewTask }, -1));
        }

        /// <summary>Lets the looper run what was posted so far.</summary>
        public static void Idle() => Looper.Run(() => { });
        public static void Post(Action action) => new Handler(Looper.MainLooper).Post(action);

        internal static Java.IO.File Folder(string name)
        {
            var path = System.IO.Path.Combine(dataFolder ?? System.IO.Path.GetTempPath(), name);
            System.IO.Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        /// <summary>
        /// Unlike Android, where startActivity throws ActivityNotFoundException straight to its
        /// caller, here the intent is resolved only when the posted start runs, so that exception
        /// comes out of the looper instead.
        /// </summary>
        internal static void StartActivity(Context from, Intent intent, int? requestCode) =>
            Post(() => StartNow(from as Activity, intent, requestCode ?? -1));

        /// <summary>
        /// When several activities match an implicit intent, the first type found is taken; a
        /// device would offer a chooser instead.
        /// </summary>
        private static Type Resolve(Intent intent)
        {
            if (intent.Component?.Type != null) return intent.Component.Type;
            if (intent.Component != null) return AppAssembly.GetType(intent.Component.ClassName);
            // The app's own activities first, then the device's apps (the stand-in's).
            return AppAssembly.GetTypes().Concat(typeof(Platform).Assembly.GetTypes()).FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) &&
                t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action) &&
                    (intent.Data == null || f.DataScheme == null || f.DataScheme == intent.Data.Scheme || (f.DataSchemes?.Contains(intent.Data.Scheme) ?? false))));
        }

        private static void StartNow(Activity from, Intent intent, int requestCode)
        {
            var type = Resolve(intent) ?? throw new ActivityNotFoundException("No activity for " + (intent.Action ?? intent.Component?.ClassName));
            if (!typeof(Activity).IsAssignableFrom(type)) { StartService(intent); return; }
            if (intent.Flags.HasFlag(ActivityFlags.ClearTask))
                foreach (var a in Activities.ToList()) Destroy(a);
            else if (intent.Flags.HasFlag(ActivityFlags.ClearTop) && Activities.Any(a => a.GetType() == type))
            {
                var existing = Activities.Last(a => a.GetType() == type);
                foreach (var a in Activities.Skip(Activities.IndexOf(existing) + 1).ToList()) Destroy(a);
                if (intent.Flags.HasFlag(ActivityFlags.SingleTop)) { existing.PerformNewIntent(intent); return; }
                Destroy(existing);
            }
            var previous = Top;
            if (previous?.State == ActivityState.Resumed) previous.PerformPause();
            var activity = (Activity)Activator.CreateInstance(type, true);
            activity.Intent = intent;
            activity.Caller = from;
            activity.RequestCode = requestCode;
            Activities.Add(activity);
            activity.PerformCreate(null);
            if (activity.State == ActivityState.Destroyed) return;
            activity.PerformStart();
            activity.PerformResume();
            if (previous != null && Activities.Contains(previous))
            {
                if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) Destroy(previous);
                else previous.PerformStop();
            }
        }

        internal static void Finish(Activity activity) => Post(() =>
        {
            if (!Activities.Contains(activity)) return;
            var wasTop = Top == activity;
            // The finished activity is stopped and destroyed here before the one below it restarts
            // and resumes, whereas on a device its onStop and onDestroy come after the next
            // activity's onResume.
            Destroy(activity);
            if (activity.RequestCode >= 0 && activity.Caller != null && Activities.Contains(activity.Caller))
                activity.Caller.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
            var next = Top;
            if (wasTop && next != null && next.State != ActivityState.Resumed)
            {
                if (next.State == ActivityState.Stopped) { next.PerformRestart(); next.PerformStart(); }
                next.PerformResume();
            }
        });

        private static void Destroy(Activity activity)
        {
            if (activity.State == ActivityState.Resumed) activity.PerformPause();
            if (activity.State is ActivityState.Paused or ActivityState.Started) activity.PerformStop();
            Activities.Remove(activity);
            if (activity.State != ActivityState.Destroyed) activity.PerformDestroy();
            Finished.Add(activity);
        }

        internal static ComponentName StartService(Intent intent)
        {
            var type = Resolve(intent);
            if (type == null) return null;
            Post(() =>
            {
                // Each start makes a new Service instance with its own OnCreate, whereas Android
                // reuses a running service and only calls onStartCommand again. The start id
                // passed is the count of instances so far, not a per-service counter.
                var service = (Service)Activator.CreateInstance(type, true);
                Services.Add(service);
                service.OnCreate();
                service.OnStartCommand(intent, 0, Services.Count);
            });
            return intent.Component;
        }

        internal static void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { lock (receivers) receivers.Add((receiver, filter)); }
        internal static void UnregisterReceiver(BroadcastReceiver receiver) { lock (receivers) receivers.RemoveAll(r => r.Receiver == receiver); }

        /// <summary>Delivers the intent to the receivers registered for its action; an ordered broadcast goes to
        /// the latest registered first and stops at the first receiver that aborts it.</summary>
        internal static void SendBroadcast(Context from, Intent intent, bool ordered)
        {
            List<BroadcastReceiver> targets;
            lock (receivers) targets = receivers.Where(r => r.Filter.HasAction(intent.Action)).Select(r => r.Receiver).ToList();
            if (!ordered) { foreach (var r in targets) Post(() => r.OnReceive(from, intent)); return; }
            targets.Reverse();
            Post(() =>
            {
                foreach (var r in targets)
                {
                    r.ClearAbortBroadcast();
                    r.OnReceive(from, intent);
                    if (r.AbortBroadcast) break;
                }
            });
        }

        internal static bool Granted(string permission) => granted.Contains(permission);

        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => Post(() =>
        {
            // No dialog is shown: each permission not in RefusedPermissions is granted at once,
            // and a grant stays until the next Start.
            var results = permissions.Select(p => RefusedPermissions.Contains(p) ? Content.PM.Permission.Denied : Content.PM.Permission.Granted).ToArray();
            foreach (var (p, r) in permissions.Zip(results)) if (r == Content.PM.Permission.Granted) granted.Add(p);
            activity.OnRequestPermissionsResult(requestCode, permissions, results);
        });

        /// <summary>The view class a layout element names: the app's own or the stand-in's, by its (last) name, or a library's by its full name.</summary>
        internal static Type ViewType(string fullName, string name)
        {
            var all = AppAssembly.GetTypes().Concat(typeof(Platform).Assembly.GetTypes()).Where(t => typeof(Views.View).IsAssignableFrom(t) && !t.IsAbstract);
            return all.FirstOrDefault(t => string.Equals(t.FullName, fullName, StringComparison.OrdinalIgnoreCase))
                ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName, false, true)).FirstOrDefault(t => t != null && typeof(Views.View).IsAssignableFrom(t))
                ?? all.FirstOrDefault(t => t.Name == name)
                ?? throw new InvalidOperationException("No view class " + fullName);
        }

        /// <summary>The system services the apps ask for; each is made once.</summary>
        public static object GetSystemService(string name)
        {
            lock (services)
            {
                if (services.TryGetValue(name, out var s)) return s;
                s = name switch
                {
                    Context.NotificationService => new NotificationManager(),
                    Context.ConnectivityService => new Net.ConnectivityManager(),
                    Context.AudioService => new Media.AudioManager(),
                    Context.VibratorService => new Vibrator(),
                    Context.InputMethodService => new Views.InputMethods.InputMethodManager(),
                    Context.LocationService => new Locations.LocationManager(),
                    Context.PowerService => new PowerManager(),
                    Context.KeyguardService => new KeyguardManager(),
                    Context.ClipboardService => new ClipboardManager(),
                    Context.ActivityService => new ActivityManager(),
                    Context.RestrictionsService => new RestrictionsManager(),
                    Context.BluetoothService => new Bluetooth.BluetoothManager(),
                    Context.LayoutInflaterService => new Views.LayoutInflater(Application),
                    _ => null
                };
                return services[name] = s;
            }
        }
    }
}
