// Stand-in for Android.App: the application, activities with their lifecycle, services, dialogs and
// notifications. `Platform` is the device side: it creates the application and drives the activities
// (start, resume, pause, stop, finish, results) on the main looper, as the system does on a device.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// Stands in for Android.App. The Perform methods for create, start, resume, pause, stop and
    /// destroy set an activity's state, run its overridable hooks and notify the lifecycle
    /// callbacks registered through the application. The options menu is built through two posts to
    /// the main looper once the activity has first resumed. Dialogs join Platform's dialog list
    /// when shown and leave it when dismissed. Channels and notifications are only recorded in
    /// NotificationManager's collections, and many other calls are empty or return fixed values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; } public string Theme { get; set; } public bool MainLauncher { get; set; } public bool NoHistory { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; } public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Content.PM.LaunchMode LaunchMode { get; set; } public bool Exported { get; set; } public string Name { get; set; }
        public string ParentActivity { get; set; } public Type ParentActivityType { get; set; } public SoftInput WindowSoftInputMode { get; set; }
        public bool ExcludeFromRecents { get; set; } public string TaskAffinity { get; set; } public bool AlwaysRetainTaskState { get; set; }
        public string Icon { get; set; } public string RoundIcon { get; set; } public bool ClearTaskOnLaunch { get; set; } public bool FinishOnTaskLaunch { get; set; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { public string Label { get; set; } public string Icon { get; set; } public string Theme { get; set; } public bool AllowBackup { get; set; } public bool Debuggable { get; set; } public string Name { get; set; } public bool UsesCleartextTraffic { get; set; } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { public bool Exported { get; set; } public string Name { get; set; } public string Permission { get; set; } public bool Enabled { get; set; } public string ForegroundServiceType { get; set; } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute { public bool Enabled { get; set; } public bool Exported { get; set; } public string Name { get; set; } public string Permission { get; set; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; } public string DataScheme { get; set; } public string DataHost { get; set; } public string DataPath { get; set; }
        public string DataPathPrefix { get; set; } public string[] DataSchemes { get; set; } public string[] DataHosts { get; set; } public string[] DataPathPrefixes { get; set; }
        public bool AutoVerify { get; set; } public string DataMimeType { get; set; } public int Priority { get; set; } public string Label { get; set; }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute { public MetaDataAttribute(string name) { } public string Value { get; set; } public string Resource { get; set; } }

    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }
    public enum OverrideTransition { Open = 0, Close = 1 }
    [Flags] public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4, All = -1 }

    public class Application : ContextWrapper
    {
        public Application() { }
        protected Application(IntPtr javaReference, Runtime.JniHandleOwnership transfer) { }
        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public static Context Context => Platform.Application;
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => Platform.LifecycleCallbacks.Add(callback);
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => Platform.LifecycleCallbacks.Remove(callback);
        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public enum ActivityState { Created, Started, Resumed, Paused, Stopped, Destroyed }

    public partial class Activity : ContextThemeWrapper
    {
        private View content;
        private readonly Window window;
        public Activity() { window = new Window(this); }
        public ActivityState State { get; internal set; }
        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed => State == ActivityState.Destroyed;
        /// <summary>
        /// Always false here, because Recreate does nothing, whereas Android reports true while an
        /// activity is being torn down to be recreated.
        /// </summary>
        public bool IsChangingConfigurations => false;
        public Window Window => window;
        public Activity Parent => null;
        public ComponentName CallingActivity => null;
        public override Context ApplicationContext => Platform.Application;
        public virtual LayoutInflater LayoutInflater => new(this);
        public virtual MenuInflater MenuInflater => new(this);
        public FragmentManager FragmentManager { get; } = new();
        public View CurrentFocus => content?.FindFocus();
        public Result ResultCode { get; private set; } = Result.Canceled;
        public Intent ResultData { get; private set; }
        internal Activity Caller { get; set; }
        internal int RequestCode { get; set; } = -1;
        public string Title { get; set; }
        /// <summary>
        /// Always 1 in this stub, while Android gives the id of the task that actually holds the
        /// activity.
        /// </summary>
        public int TaskId => 1;
        public Content.PM.ScreenOrientation RequestedOrientation { get; set; }
        public IMenu OptionsMenu { get; internal set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, [Runtime.GeneratedEnum] Result resultCode, Intent data) { }
        protected virtual void OnUserLeaveHint() { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Runtime.GeneratedEnum] Content.PM.Permission[] grantResults) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnKeyDown([Runtime.GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyUp([Runtime.GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
        /// <summary>
        /// Unlike Android, the key goes straight to OnKeyDown or OnKeyUp, without OnUserInteraction
        /// and without passing through the window's views first.
        /// </summary>
        public virtual bool DispatchKeyEvent(KeyEvent e) => e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e);
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnConfigurationChanged(Content.Res.Configuration newConfig) { }
        /// <summary>Called once, after the first resume, as the window is first drawn.</summary>
        public virtual void OnAttachedToWindow() { }
        private bool attached;
        public virtual void OnUserInteraction() { }
        public virtual void OnLowMemory() { }
        public virtual void OnTrimMemory([Runtime.GeneratedEnum] Content.TrimMemory level) { }

        public virtual void SetContentView(int layoutResId) => content = LayoutInflater.Inflate(layoutResId, null);
        public virtual void SetContentView(View view) => content = view;
        public View ContentView => content;
        public virtual View FindViewById(int id) => content?.FindViewById(id);
        public virtual T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        public void RunOnUiThread(Action action) => new Handler(Looper.MainLooper).Post(action);
        public void RunOnUiThread(Java.Lang.IRunnable action) => RunOnUiThread(action.Run);
        public void SetResult(Result resultCode) => SetResult(resultCode, null);
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        public virtual void Finish() { if (IsFinishing) return; IsFinishing = true; Platform.Finish(this); }
        public void FinishAffinity() { foreach (var a in Platform.Activities.ToList()) a.Finish(); }
        public void FinishAndRemoveTask() => Finish();
        public void StartActivityForResult(Intent intent, int requestCode) => Platform.StartActivity(this, intent, requestCode);
        public void StartActivityForResult(Type type, int requestCode) => StartActivityForResult(new Intent(this, type), requestCode);
        public void RequestPermissions(string[] permissions, int requestCode) => Platform.RequestPermissions(this, permissions, requestCode);
        /// <summary>
        /// Always false here, whereas Android returns true after the user has denied the permission
        /// without choosing not to be asked again.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;
        /// <summary>
        /// As on a device, the window builds the options menu (once, however often it is asked for) when it is next
        /// drawn: after the activity has resumed, once the looper has run what was posted until then.
        /// </summary>
        public void InvalidateOptionsMenu()
        {
            if (optionsMenuInvalid) return;
            optionsMenuInvalid = true;
            if (attached) DrawOptionsMenu();
        }
        private void DrawOptionsMenu() => Platform.Post(() => Platform.Post(() => { optionsMenuInvalid = false; if (!IsDestroyed) CreateOptionsMenu(); }));
        private bool optionsMenuInvalid;
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }
        /// <summary>
        /// Nothing moves in this stub, yet true is returned, whereas Android sends the task to the
        /// back.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot) => true;
        /// <summary>
        /// Empty in this stub, whereas Android destroys the activity and creates a new instance
        /// with its saved state.
        /// </summary>
        public void Recreate() { }
        public void SetTheme(int resId) { }
        public void SetTitle(int resId) { }
        public void SetFinishOnTouchOutside(bool finish) { }
        public void SetShowWhenLocked(bool show) { }
        public void SetTurnScreenOn(bool on) { }
        public void SetTaskDescription(ActivityManager.TaskDescription description) { }
        public bool IsTaskRoot => Platform.Activities.FirstOrDefault() == this;
        public void AddContentView(View view, ViewGroup.LayoutParams lp) { if (content is ViewGroup g) g.AddView(view, lp); }
        public void OverrideActivityTransition(OverrideTransition type, int enterAnim, int exitAnim) { }

        internal void PerformCreate(Bundle state)
        {
            State = ActivityState.Created;
            OnCreate(state);
            foreach (var c in Platform.LifecycleCallbacks.ToList()) c.OnActivityCreated(this, state);
            if (state != null) OnRestoreInstanceState(state);
            OnPostCreate(state);
            // As on a device, the window builds the options menu when it is first drawn (see PerformResume).
            InvalidateOptionsMenu();
        }
        /// <summary>Clears the options menu and builds it again: created, then prepared.</summary>
        private void CreateOptionsMenu()
        {
            var menu = OptionsMenu ?? new Menu(this);
            menu.Clear();
            OptionsMenu = CreatePanelMenu(menu) && PreparePanel(menu) ? menu : null;
        }
        /// <summary>The options menu's callbacks, which a fragment activity also hands on to its fragments.</summary>
        internal virtual bool CreatePanelMenu(IMenu menu) => OnCreateOptionsMenu(menu);
        internal virtual bool PreparePanel(IMenu menu) => OnPrepareOptionsMenu(menu);
        internal void PerformStart() { State = ActivityState.Started; OnStart(); OnStateReached(State); foreach (var c in Platform.LifecycleCallbacks.ToList()) c.OnActivityStarted(this); }
        internal void PerformResume() { State = ActivityState.Resumed; OnResume(); OnPostResume(); OnStateReached(State); if (!attached) { attached = true; OnAttachedToWindow(); if (optionsMenuInvalid) DrawOptionsMenu(); } foreach (var c in Platform.LifecycleCallbacks.ToList()) c.OnActivityResumed(this); }
        internal void PerformPause() { State = ActivityState.Paused; OnStateReached(State); OnPause(); foreach (var c in Platform.LifecycleCallbacks.ToList()) c.OnActivityPaused(this); }
        internal void PerformStop() { State = ActivityState.Stopped; OnStateReached(State); OnStop(); foreach (var c in Platform.LifecycleCallbacks.ToList()) c.OnActivityStopped(this); }
        internal void PerformDestroy() { OnStateReached(ActivityState.Destroyed); OnDestroy(); State = ActivityState.Destroyed; foreach (var c in Platform.LifecycleCallbacks.ToList()) c.OnActivityDestroyed(this); }
        internal void PerformRestart() => OnRestart();
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        internal void PerformActivityResult(int requestCode, Result result, Intent data) => OnActivityResult(requestCode, result, data);
        internal void PerformSaveInstanceState(Bundle bundle) => OnSaveInstanceState(bundle);
        /// <summary>Where the activity's fragments follow it through its lifecycle.</summary>
        protected internal virtual void OnStateReached(ActivityState state) { }
        public virtual bool PerformOptionsItem(IMenuItem item) => OnOptionsItemSelected(item);
    }

    public class ActivityManager : Java.Lang.Object
    {
        public class TaskDescription : Java.Lang.Object { public TaskDescription(string label, Graphics.Bitmap icon, int color) { } public TaskDescription(string label) { } }
        public class RunningAppProcessInfo : Java.Lang.Object { public Importance Importance { get; set; } = Importance.Foreground; }
        public enum Importance { Foreground = 100, Background = 400 }
        /// <summary>
        /// Empty here, so the info keeps its default Foreground importance, whereas Android fills
        /// in the process's real state.
        /// </summary>
        public static void GetMyMemoryState(RunningAppProcessInfo info) { }
        /// <summary>
        /// Fixed values in this stub, whereas Android reports limits that depend on the device.
        /// </summary>
        public int MemoryClass => 256;
        public int LargeMemoryClass => 512;
    }

    public class FragmentManager : Java.Lang.Object { }

    public abstract class Service : ContextWrapper
    {
        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
        [return: Runtime.GeneratedEnum]
        public virtual StartCommandResult OnStartCommand(Intent intent, [Runtime.GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.NotSticky;
        public abstract IBinder OnBind(Intent intent);
        /// <summary>
        /// These do nothing here, whereas Android stops the service, or promotes it to the
        /// foreground and shows the notification.
        /// </summary>
        public void StopSelf() { }
        public void StopForeground(bool removeNotification) { }
        public void StartForeground(int id, Notification notification) { }
    }
    public interface IBinder { }
    public enum StartCommandResult { NotSticky = 2, Sticky = 1, RedeliverIntent = 3 }
    [Flags] public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context) { Context = context; }
        public Dialog(Context context, int theme) { Context = context; }
        public Context Context { get; }
        public bool IsShowing { get; private set; }
        private Window window;
        public Window Window => window ??= new Window(Context);
        /// <summary>
        /// The ShowEvent listeners are never raised here, whereas Android calls the show listener
        /// when the dialog appears.
        /// </summary>
        public virtual void Show() { IsShowing = true; Platform.Dialogs.Add(this); }
        public void Hide() { IsShowing = false; }
        public LayoutInflater LayoutInflater => new(Context);
        // As on a device, the dismiss listeners hear of it through the main looper, after the code that dismissed it.
        public virtual void Dismiss() { IsShowing = false; Platform.Dialogs.Remove(this); Platform.Post(() => DismissEvent?.Invoke(this, EventArgs.Empty)); }
        public virtual void Cancel() { CancelEvent?.Invoke(this, EventArgs.Empty); Dismiss(); }
        public void SetCancelable(bool flag) { Cancelable = flag; }
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public void SetContentView(View view) { ContentView = view; }
        public void SetContentView(View view, ViewGroup.LayoutParams parameters) { view.LayoutParameters = parameters; ContentView = view; }
        public void SetContentView(int layout) { ContentView = new LayoutInflater(Context).Inflate(layout, null); }
        public void AddContentView(View view, ViewGroup.LayoutParams parameters) { view.LayoutParameters = parameters; if (ContentView is ViewGroup g) g.AddView(view); else ContentView ??= view; }
        public bool RequestWindowFeature(int featureId) => true;
        /// <summary>
        /// The title is ignored in this stub, whereas Android shows it in the dialog's title area.
        /// </summary>
        public void SetTitle(string title) { }
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => CancelEvent += (_, _) => listener?.OnCancel(this);
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => DismissEvent += (_, _) => listener?.OnDismiss(this);
        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById(id) as T;
        public View ContentView { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public event EventHandler CancelEvent;
        public event EventHandler DismissEvent;
        public event EventHandler ShowEvent;
    }

    public class AlertDialog : Dialog
    {
        internal AlertDialog(Context context) : base(context) { }
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public Dictionary<DialogButtonType, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons { get; } = new();
        public void Click(DialogButtonType which) { if (Buttons.TryGetValue(which, out var b)) b.Handler?.Invoke(this, new DialogClickEventArgs((int)which)); Dismiss(); }
        /// <summary>
        /// Each call returns a new, unattached button here, whereas Android returns the dialog's
        /// own button, or null before the dialog is shown or when it has no such button.
        /// </summary>
        public Widget.Button GetButton(int whichButton) => new(Context);
        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            public Builder(Context context, int theme) : this(context) { }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetTitle(int title) { dialog.Title = dialog.Context.GetString(title); return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetCancelable(bool cancelable) { dialog.SetCancelable(cancelable); return this; }
            public Builder SetView(View view) { dialog.SetContentView(view); return this; }
            public Builder SetView(int layout) { dialog.SetContentView(layout); return this; }
            /// <summary>
            /// The icon is ignored here, whereas Android shows it beside the title.
            /// </summary>
            public Builder SetIcon(int icon) => this;
            private Builder Button(DialogButtonType t, string text, EventHandler<DialogClickEventArgs> h) { dialog.Buttons[t] = (text, h); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text, handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text, handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Neutral, text, handler);
            public Builder SetPositiveButton(int text, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(dialog.Context.GetString(text), handler);
            public Builder SetNegativeButton(int text, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(dialog.Context.GetString(text), handler);
            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) { dialog.SetOnCancelListener(listener); return this; }
            public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { dialog.SetOnDismissListener(listener); return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { dialog.Items = items; dialog.ItemHandler = handler; return this; }
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
        public string[] Items { get; private set; }
        public EventHandler<DialogClickEventArgs> ItemHandler { get; private set; }
    }
    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public class ProgressDialog : AlertDialog { public ProgressDialog(Context context) : base(context) { } public void SetMessage(string message) => Message = message; }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }
    public enum NotificationVisibility { Secret = -1, Private = 0, Public = 1 }
    public enum NotificationPriority { Min = -2, Low = -1, Default = 0, High = 1, Max = 2 }
    [Flags] public enum NotificationFlags { AutoCancel = 16 }
    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; } public string Name { get; } public NotificationImportance Importance { get; }
        public string Description { get; set; } public NotificationVisibility LockscreenVisibility { get; set; }
        public void SetShowBadge(bool show) { } public void EnableLights(bool lights) { } public void EnableVibration(bool vibration) { }
    }
    public class Notification : Java.Lang.Object
    {
        public string Title { get; set; } public string Text { get; set; } public NotificationFlags Flags { get; set; }
        public class Style : Java.Lang.Object { }
        public class BigTextStyle : Style { public BigTextStyle BigText(string text) => this; }
        public class Builder : Java.Lang.Object
        {
            private readonly Notification n = new();
            /// <summary>
            /// The channel id is dropped in this stub, whereas Android posts the notification to
            /// that channel.
            /// </summary>
            public Builder(Context context, string channelId) { }
            public Builder SetContentTitle(string title) { n.Title = title; return this; }
            public Builder SetContentText(string text) { n.Text = text; return this; }
            public Builder SetSmallIcon(int icon) => this;
            /// <summary>
            /// Ignored here, so Flags never gains AutoCancel, whereas Android sets that flag on the
            /// built notification.
            /// </summary>
            public Builder SetAutoCancel(bool auto) => this;
            public Builder(Context context) { }
            public Builder SetContentIntent(PendingIntent intent) => this;
            public Builder SetLargeIcon(Graphics.Bitmap icon) => this; public Builder SetDefaults(NotificationDefaults d) => this; public Builder SetColor(int color) => this;
            public Builder SetPriority(int p) => this; public Builder SetStyle(Style s) => this; public Builder SetVisibility(NotificationVisibility v) => this; public Builder SetChannelId(string id) => this;
            public Notification Build() => n;
        }
    }
    public class NotificationManager : Java.Lang.Object
    {
        public static NotificationManager FromContext(Context context) => (NotificationManager)Platform.GetSystemService(Context.NotificationService);
        public List<NotificationChannel> Channels { get; } = new();
        public Dictionary<int, Notification> Posted { get; } = new();
        /// <summary>
        /// A channel whose id is already present is appended again here, whereas Android does not
        /// duplicate it and only updates certain fields such as the name and description.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) => Channels.Add(channel);
        public void Notify(int id, Notification notification) => Posted[id] = notification;
        public void Cancel(int id) => Posted.Remove(id);
        public void CancelAll() => Posted.Clear();
        /// <summary>
        /// Always true here, whereas Android returns false when the user has blocked the app's
        /// notifications.
        /// </summary>
        public bool AreNotificationsEnabled() => true;
    }
    [Flags] public enum PendingIntentFlags { UpdateCurrent = 0x8000000, Immutable = 0x4000000, Mutable = 0x2000000, OneShot = 0x40000000, CancelCurrent = 0x10000000 }
    public class PendingIntent : Java.Lang.Object
    {
        private PendingIntent(Intent intent) { Intent = intent; }
        public Intent Intent { get; }
        /// <summary>
        /// Each call wraps the intent in a new object and ignores the request code and flags,
        /// whereas Android hands back the same token for a matching intent and request code and
        /// honours flags such as UpdateCurrent and CancelCurrent.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new(intent);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new(intent);
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new(intent);
    }
    /// <summary>
    /// Both are fixed at false here, whereas Android reports the device's actual lock and security
    /// state.
    /// </summary>
    public class KeyguardManager : Java.Lang.Object { public bool IsKeyguardLocked => false; public bool IsDeviceSecure => false; }
}

namespace Android.Content
{
    public enum TrimMemory { Complete = 80, Moderate = 60, Background = 40, UiHidden = 20, RunningCritical = 15, RunningLow = 10, RunningModerate = 5 }
}
