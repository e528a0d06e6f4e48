// Stand-in for the AndroidX libraries the apps call: AppCompat activities, fragments and their manager
// (fragments follow their activity's lifecycle), RecyclerView (binds a view holder for every item of
// its adapter, so each item's views exist), view pagers, preferences, WorkManager (work runs at once)
// and the Core compatibility helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;

namespace AndroidX.Activity
{
    public class ComponentActivity : Android.App.Activity, Lifecycle.ILifecycleOwner
    {
        public ComponentActivity() { }
        public ComponentActivity(int contentLayoutId) { ContentLayoutId = contentLayoutId; }
        protected ComponentActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
        internal int ContentLayoutId { get; }
        public OnBackPressedDispatcher OnBackPressedDispatcher { get; } = new();
        public Result.ActivityResultLauncher RegisterForActivityResult(Result.Contract.ActivityResultContract contract, Result.IActivityResultCallback callback) => new(this, callback);
        public override void OnBackPressed() { if (!OnBackPressedDispatcher.Dispatch()) base.OnBackPressed(); }
    }
    public abstract class OnBackPressedCallback : Java.Lang.Object
    {
        protected OnBackPressedCallback(bool enabled) { Enabled = enabled; }
        public bool Enabled { get; set; }
        public abstract void HandleOnBackPressed();
        /// <summary>
        /// Remove does nothing in this stub, so the callback stays in the dispatcher's list and
        /// still handles back presses while Enabled; AndroidX takes it off every dispatcher it was
        /// added to.
        /// </summary>
        public void Remove() { }
    }
    public class OnBackPressedDispatcher : Java.Lang.Object
    {
        private readonly List<OnBackPressedCallback> callbacks = new();
        public void AddCallback(OnBackPressedCallback callback) => callbacks.Add(callback);
        /// <summary>
        /// The owner is ignored here and the callback is added at once and kept, whereas AndroidX
        /// adds it only while the owner is started and drops it when the owner is destroyed.
        /// </summary>
        public void AddCallback(Lifecycle.ILifecycleOwner owner, OnBackPressedCallback callback) => callbacks.Add(callback);
        public void OnBackPressed() { if (!Dispatch()) Platform.Top?.Finish(); }
        internal bool Dispatch() { var c = callbacks.LastOrDefault(c => c.Enabled); c?.HandleOnBackPressed(); return c != null; }
    }
}

namespace AndroidX.Activity.Result
{
    public interface IActivityResultCallback { void OnActivityResult(Java.Lang.Object result); }
    public class ActivityResultLauncher : Java.Lang.Object
    {
        private readonly Android.App.Activity activity; private readonly IActivityResultCallback callback;
        internal ActivityResultLauncher(Android.App.Activity a, IActivityResultCallback c) { activity = a; callback = c; }
        /// <summary>
        /// Launch starts nothing in this stub and calls the callback at once with a null result,
        /// whatever the contract or input; AndroidX starts the activity or permission request and
        /// delivers the result later.
        /// </summary>
        public void Launch(Java.Lang.Object input) => callback.OnActivityResult(null);
    }
    public class ActivityResult : Java.Lang.Object { public int ResultCode { get; set; } public Intent Data { get; set; } }
}
namespace AndroidX.Activity.Result.Contract { public abstract class ActivityResultContract : Java.Lang.Object { } public class ActivityResultContracts { public class StartActivityForResult : ActivityResultContract { } public class RequestPermission : ActivityResultContract { } } }

namespace AndroidX.Lifecycle
{
    public interface ILifecycleOwner { }
    public interface ILifecycleObserver { }
    public interface IDefaultLifecycleObserver : ILifecycleObserver { }
    /// <summary>
    /// Get makes a new owner on each call here, where AndroidX returns one process-wide owner. This
    /// Lifecycle ignores observers, so they get no events, and it always reports Resumed.
    /// </summary>
    public class ProcessLifecycleOwner : Java.Lang.Object, ILifecycleOwner { public static ILifecycleOwner Get() => new ProcessLifecycleOwner(); public Lifecycle Lifecycle { get; } = new(); }
    public class Lifecycle : Java.Lang.Object { public void AddObserver(ILifecycleObserver o) { } public void RemoveObserver(ILifecycleObserver o) { } public State CurrentState => State.Resumed; public enum State { Destroyed, Initialized, Created, Started, Resumed } public class Event : Java.Lang.Object { } }
    public class LifecycleAttribute : Attribute { }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : AndroidX.Activity.ComponentActivity
    {
        public FragmentActivity() { }
        public FragmentActivity(int contentLayoutId) : base(contentLayoutId) { }
        protected FragmentActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public FragmentManager SupportFragmentManager => fragments ??= new FragmentManager(this, null);
        private FragmentManager fragments;
        protected internal override void OnStateReached(ActivityState state) => fragments?.MoveTo(state);
        internal override bool CreatePanelMenu(IMenu menu) { var show = base.CreatePanelMenu(menu); fragments?.DispatchCreateOptionsMenu(menu, MenuInflater); return show; }
        internal override bool PreparePanel(IMenu menu) { var show = base.PreparePanel(menu); fragments?.DispatchPrepareOptionsMenu(menu); return show; }
    }

    public class Fragment : Java.Lang.Object, Lifecycle.ILifecycleOwner
    {
        public Fragment() { }
        protected Fragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
        public Fragment(int contentLayoutId) { ContentLayoutId = contentLayoutId; }
        private int ContentLayoutId { get; }
        public Bundle Arguments { get; set; }
        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public View View { get; internal set; }
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        public bool IsAdded => Activity != null && !removed;
        public bool IsVisible => IsAdded && View?.Visibility == ViewStates.Visible;
        public bool IsResumed => state == ActivityState.Resumed;
        public bool IsDetached => removed;
        public bool IsRemoving => removed;
        public bool IsHidden { get; internal set; }
        public bool RetainInstance { get; set; }
        /// <summary>As setHasOptionsMenu: the activity's options menu is built again when the fragment is added.</summary>
        public bool HasOptionsMenu { get => hasOptionsMenu; set { if (hasOptionsMenu == value) return; hasOptionsMenu = value; if (IsAdded && !IsHidden) Activity.InvalidateOptionsMenu(); } }
        private bool hasOptionsMenu;
        public bool UserVisibleHint { get; set; } = true;
        public Fragment ParentFragment { get; internal set; }
        public Android.Content.Res.Resources Resources => Platform.Resources;
        public LayoutInflater LayoutInflater => new(Activity);
        public FragmentManager ChildFragmentManager => children ??= new FragmentManager(Activity, this);
        public FragmentManager ParentFragmentManager { get; internal set; }
        public FragmentManager FragmentManager => ParentFragmentManager;
        public Fragment TargetFragment { get; private set; }
        /// <summary>
        /// The fragment itself serves as its view's lifecycle owner here; in AndroidX this is a
        /// separate owner that follows the view's creation and destruction.
        /// </summary>
        public Lifecycle.ILifecycleOwner ViewLifecycleOwner => this;
        private FragmentManager children;
        private ActivityState state = ActivityState.Destroyed;
        private bool removed;
        public string GetString(int resId) => Activity.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] args) => Activity.GetString(resId, args);
        public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException("Fragment not attached");
        public Context RequireContext() => RequireActivity();
        public View RequireView() => View ?? throw new Java.Lang.IllegalStateException("No view");
        public Bundle RequireArguments() => Arguments ?? throw new Java.Lang.IllegalStateException("No arguments");
        public void SetHasOptionsMenu(bool hasMenu) => HasOptionsMenu = hasMenu;
        public void SetTargetFragment(Fragment fragment, int requestCode) => TargetFragment = fragment;
        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
        public void StartActivityForResult(Intent intent, int requestCode) => Activity.StartActivityForResult(intent, requestCode);
        public void RequestPermissions(string[] permissions, int requestCode) => Activity.RequestPermissions(permissions, requestCode);
        /// <summary>
        /// Always false here; in AndroidX the answer depends on how the user has responded to
        /// earlier requests.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;
        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => ContentLayoutId == 0 ? null : inflater.Inflate(ContentLayoutId, container, false);
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnViewStateRestored(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual void OnPrepareOptionsMenu(IMenu menu) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }

        /// <summary>Moves the fragment one step at a time to the state of its host.</summary>
        internal void MoveTo(ActivityState target, ViewGroup container)
        {
            if (state == ActivityState.Destroyed && target != ActivityState.Destroyed)
            {
                removed = false;
                OnAttach(Activity);
                OnCreate(null);
                View = OnCreateView(new LayoutInflater(Activity), container, null);
                if (View != null) { container?.AddView(View); OnViewCreated(View, null); }
                OnActivityCreated(null);
                OnViewStateRestored(null);
                state = ActivityState.Created;
                if (HasOptionsMenu) Activity.InvalidateOptionsMenu();
            }
            if (target is ActivityState.Started or ActivityState.Resumed && state is ActivityState.Created or ActivityState.Stopped) { OnStart(); state = ActivityState.Started; }
            if (target == ActivityState.Resumed && state is ActivityState.Started or ActivityState.Paused) { OnResume(); state = ActivityState.Resumed; }
            children?.MoveTo(state);
            if (target is ActivityState.Paused or ActivityState.Stopped or ActivityState.Destroyed && state == ActivityState.Resumed) { OnPause(); state = ActivityState.Paused; }
            if (target is ActivityState.Stopped or ActivityState.Destroyed && state is ActivityState.Paused or ActivityState.Started) { OnStop(); state = ActivityState.Stopped; }
            if (target == ActivityState.Destroyed && state != ActivityState.Destroyed)
            {
                children?.MoveTo(ActivityState.Destroyed);
                OnDestroyView();
                View?.Parent?.RemoveView(View);
                OnDestroy();
                OnDetach();
                state = ActivityState.Destroyed;
                removed = true;
                if (HasOptionsMenu) Activity?.InvalidateOptionsMenu();
            }
        }
        internal ActivityState State => state;
        internal FragmentManager Children => children;
        public class SavedState : Java.Lang.Object { }
    }

    public class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
    {
        public const int StyleNormal = 0, StyleNoTitle = 1, StyleNoFrame = 2, StyleNoInput = 3;
        public DialogFragment() { }
        protected DialogFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public bool ShowsDialog { get; set; } = true;
        public bool IsShowing => Dialog?.IsShowing ?? false;
        public void SetStyle(int style, int theme) { }
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new(Activity);
        public virtual void Show(FragmentManager manager, string tag) { manager.BeginTransaction().Add(this, tag).Commit(); }
        public int Show(FragmentTransaction transaction, string tag) { transaction.Add(this, tag).Commit(); return 0; }
        public void ShowNow(FragmentManager manager, string tag) => Show(manager, tag);
        public virtual void Dismiss() { Dialog?.Dismiss(); ParentFragmentManager?.BeginTransaction().Remove(this).Commit(); }
        public void DismissAllowingStateLoss() => Dismiss();
        public virtual void OnCancel(IDialogInterface dialog) { }
        public virtual void OnDismiss(IDialogInterface dialog) { }
        public override void OnViewCreated(View view, Bundle savedInstanceState) { }
        internal void CreateDialog()
        {
            Dialog = OnCreateDialog(null);
            Dialog.SetCancelable(Cancelable);
            // Only the cancel listener is set, so the dialog never calls OnDismiss, and the
            // fragment's view, made with no container, is not put into the dialog. AndroidX's
            // DialogFragment sets both listeners and makes its view the dialog's content.
            Dialog.SetOnCancelListener(this);
            Dialog.Show();
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly List<(Fragment Fragment, int Container)> fragments = new();
        private readonly FragmentActivity activity;
        private readonly Fragment parent;
        private ActivityState state = ActivityState.Created;
        internal FragmentManager(FragmentActivity activity, Fragment parent) { this.activity = activity; this.parent = parent; if (activity != null) state = activity.State; }
        public IList<Fragment> Fragments => fragments.Select(f => f.Fragment).ToList();
        public int BackStackEntryCount { get; private set; }
        public bool IsDestroyed => state == ActivityState.Destroyed;
        /// <summary>
        /// Always false here; AndroidX reports true once the host's state has been saved.
        /// </summary>
        public bool IsStateSaved => false;
        public FragmentTransaction BeginTransaction() => new(this);
        public Fragment FindFragmentById(int id) => fragments.LastOrDefault(f => f.Container == id || f.Fragment.Id == id).Fragment;
        public Fragment FindFragmentByTag(string tag) => fragments.LastOrDefault(f => f.Fragment.Tag == tag).Fragment;
        public bool ExecutePendingTransactions() => true;
        /// <summary>
        /// Pop removes the most recently added fragment, whatever the back stack holds, and does
        /// not bring back a fragment that an earlier Replace removed. AndroidX reverses the last
        /// back-stack transaction and pops nothing when the stack is empty, whereas here a fragment
        /// is removed even at a count of 0.
        /// </summary>
        public void PopBackStack() { if (fragments.Count > 0) Remove(fragments[^1].Fragment); BackStackEntryCount = Math.Max(0, BackStackEntryCount - 1); }
        public bool PopBackStackImmediate() { PopBackStack(); return true; }
        /// <summary>
        /// The name and flags are ignored and one entry is popped, unlike AndroidX, which pops back
        /// to the named entry.
        /// </summary>
        public void PopBackStack(string name, int flags) => PopBackStack();
        internal void AddToBackStack() => BackStackEntryCount++;
        private ViewGroup Container(int id) => id == 0 ? null : (parent?.View?.FindViewById(id) ?? activity?.FindViewById(id)) as ViewGroup;
        internal void Add(Fragment fragment, int container, string tag)
        {
            fragment.Activity = activity; fragment.Tag = tag; fragment.Id = container; fragment.ParentFragmentManager = this; fragment.ParentFragment = parent;
            fragments.Add((fragment, container));
            if (fragment is DialogFragment dialog)
            {
                fragment.MoveTo(state == ActivityState.Created ? ActivityState.Created : state, null);
                dialog.CreateDialog();
            }
            else fragment.MoveTo(state, Container(container));
        }
        internal void AddInLayout(Fragment fragment, ViewGroup frame)
        {
            fragment.Activity = activity; fragment.Id = frame.Id; fragment.ParentFragmentManager = this; fragment.ParentFragment = parent;
            fragments.Add((fragment, frame.Id));
            fragment.MoveTo(state == ActivityState.Destroyed ? ActivityState.Created : state, frame);
        }
        internal void Remove(Fragment fragment)
        {
            fragments.RemoveAll(f => f.Fragment == fragment);
            fragment.MoveTo(ActivityState.Destroyed, null);
        }
        internal void Replace(Fragment fragment, int container, string tag)
        {
            foreach (var f in fragments.Where(f => f.Container == container).ToList()) Remove(f.Fragment);
            Add(fragment, container, tag);
        }
        /// <summary>The options menu's callbacks of the fragments shown that have a menu, and of their children, as the activity calls them.</summary>
        internal void DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            foreach (var f in Fragments.Where(f => !f.IsHidden && f.State != ActivityState.Destroyed))
            {
                if (f.HasOptionsMenu) f.OnCreateOptionsMenu(menu, inflater);
                f.Children?.DispatchCreateOptionsMenu(menu, inflater);
            }
        }
        internal void DispatchPrepareOptionsMenu(IMenu menu)
        {
            foreach (var f in Fragments.Where(f => !f.IsHidden && f.State != ActivityState.Destroyed))
            {
                if (f.HasOptionsMenu) f.OnPrepareOptionsMenu(menu);
                f.Children?.DispatchPrepareOptionsMenu(menu);
            }
        }
        internal void MoveTo(ActivityState target)
        {
            state = target;
            foreach (var f in fragments.ToList()) f.Fragment.MoveTo(target, Container(f.Container));
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager manager;
        private readonly List<Action> steps = new();
        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }
        public FragmentTransaction Add(int container, Fragment fragment) { steps.Add(() => manager.Add(fragment, container, null)); return this; }
        public FragmentTransaction Add(int container, Fragment fragment, string tag) { steps.Add(() => manager.Add(fragment, container, tag)); return this; }
        public FragmentTransaction Add(Fragment fragment, string tag) { steps.Add(() => manager.Add(fragment, 0, tag)); return this; }
        public FragmentTransaction Replace(int container, Fragment fragment) { steps.Add(() => manager.Replace(fragment, container, null)); return this; }
        public FragmentTransaction Replace(int container, Fragment fragment, string tag) { steps.Add(() => manager.Replace(fragment, container, tag)); return this; }
        public FragmentTransaction Remove(Fragment fragment) { steps.Add(() => manager.Remove(fragment)); return this; }
        public FragmentTransaction Hide(Fragment fragment) { steps.Add(() => { fragment.IsHidden = true; if (fragment.View != null) fragment.View.Visibility = ViewStates.Gone; fragment.OnHiddenChanged(true); if (fragment.HasOptionsMenu) fragment.Activity?.InvalidateOptionsMenu(); }); return this; }
        public FragmentTransaction Show(Fragment fragment) { steps.Add(() => { fragment.IsHidden = false; if (fragment.View != null) fragment.View.Visibility = ViewStates.Visible; fragment.OnHiddenChanged(false); if (fragment.HasOptionsMenu) fragment.Activity?.InvalidateOptionsMenu(); }); return this; }
        /// <summary>
        /// Detach removes and destroys the fragment here, whereas AndroidX keeps it in its manager
        /// and destroys only its view. Attach adds it again under its old container id and tag,
        /// running every creation callback anew.
        /// </summary>
        public FragmentTransaction Detach(Fragment fragment) => Remove(fragment);
        public FragmentTransaction Attach(Fragment fragment) { steps.Add(() => manager.Add(fragment, fragment.Id, fragment.Tag)); return this; }
        /// <summary>
        /// Only a count is kept, so popping does not undo the other steps of this transaction.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name) { steps.Add(manager.AddToBackStack); return this; }
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;
        public FragmentTransaction SetTransition(int transition) => this;
        public FragmentTransaction SetReorderingAllowed(bool allowed) => this;
        /// <summary>
        /// Commit runs the steps at once, in the order they were added. AndroidX commits run later
        /// on the main thread, which is why ExecutePendingTransactions has nothing to do here.
        /// </summary>
        public int Commit() { foreach (var s in steps) s(); return 0; }
        public int CommitAllowingStateLoss() => Commit();
        public void CommitNow() => Commit();
        public void CommitNowAllowingStateLoss() => Commit();
    }
    /// <summary>
    /// The manager and behavior are ignored, and InstantiateItem keeps PagerAdapter's null result,
    /// so ViewPager never calls GetItem; AndroidX's FragmentPagerAdapter adds the fragment that
    /// GetItem gives for each page.
    /// </summary>
    public abstract class FragmentPagerAdapter : ViewPager.Widget.PagerAdapter { protected FragmentPagerAdapter(FragmentManager fm, int behavior) { } public abstract Fragment GetItem(int position); }
    public abstract class FragmentStatePagerAdapter : FragmentPagerAdapter { protected FragmentStatePagerAdapter(FragmentManager fm, int behavior) : base(fm, behavior) { } }
}
namespace AndroidX.Fragment.App.Legacy { }

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public AppCompatActivity() { }
        public AppCompatActivity(int contentLayoutId) : base(contentLayoutId) { }
        protected AppCompatActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ActionBar SupportActionBar { get; private set; }
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { SupportActionBar = new ActionBar(toolbar); }
        public virtual bool OnSupportNavigateUp() => false;
        public AppCompatDelegate Delegate { get; } = new();
        public void SupportInvalidateOptionsMenu() => InvalidateOptionsMenu();
        public void SupportFinishAfterTransition() => Finish();
    }
    public class AppCompatDelegate : Java.Lang.Object
    {
        public const int ModeNightNo = 1, ModeNightYes = 2, ModeNightFollowSystem = -1;
        /// <summary>
        /// Setting the mode only stores it here; in AndroidX it is also applied to the running
        /// activities.
        /// </summary>
        public static int DefaultNightMode { get; set; }
        public static bool CompatVectorFromResourcesEnabled { get; set; }
        public static void SetCompatVectorFromResourcesEnabled(bool enabled) { }
    }
    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { Toolbar = toolbar; }
        public AndroidX.AppCompat.Widget.Toolbar Toolbar { get; }
        public string Title { get => Toolbar?.Title; set { if (Toolbar != null) Toolbar.Title = value; } }
        public string Subtitle { get; set; }
        public bool IsShowing { get; private set; } = true;
        public void SetDisplayHomeAsUpEnabled(bool enabled) { }
        public void SetDefaultDisplayHomeAsUpEnabled(bool enabled) { }
        public void SetDisplayShowHomeEnabled(bool enabled) { }
        public void SetDisplayShowTitleEnabled(bool enabled) { }
        public void SetDisplayUseLogoEnabled(bool enabled) { }
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetHomeAsUpIndicator(int resId) { }
        public void SetHomeAsUpIndicator(Android.Graphics.Drawables.Drawable d) { }
        public void SetLogo(Android.Graphics.Drawables.Drawable d) { }
        public void SetIcon(int resId) { }
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { }
        public void SetTitle(int resId) => Title = Platform.Resources.GetString(resId);
        /// <summary>
        /// Hide and Show only set IsShowing; unlike in AndroidX, the toolbar's visibility does not
        /// change.
        /// </summary>
        public void Hide() => IsShowing = false;
        public void Show() => IsShowing = true;
        public float Elevation { get; set; }
        public void SetCustomView(View view) { }
        public void SetDisplayShowCustomEnabled(bool enabled) { }
    }
    public class AlertDialog : Android.App.AlertDialog.Builder { public AlertDialog(Context c) : base(c) { } public new class Builder : Android.App.AlertDialog.Builder { public Builder(Context c) : base(c) { } public Builder(Context c, int theme) : base(c) { } } }
    public class AppCompatDialogFragment : AndroidX.Fragment.App.DialogFragment { }
    public class ActionBarDrawerToggle : Java.Lang.Object, AndroidX.DrawerLayout.Widget.DrawerLayout.IDrawerListener
    {
        public ActionBarDrawerToggle(Android.App.Activity activity, AndroidX.DrawerLayout.Widget.DrawerLayout drawer, AndroidX.AppCompat.Widget.Toolbar toolbar, int open, int close) { }
        public bool DrawerIndicatorEnabled { get; set; } = true;
        public void SyncState() { }
        /// <summary>
        /// Always false here; AndroidX opens or closes the drawer when the home item is selected
        /// and the indicator is enabled.
        /// </summary>
        public bool OnOptionsItemSelected(IMenuItem item) => false;
        public AndroidX.AppCompat.Graphics.Drawable.DrawerArrowDrawable DrawerArrowDrawable { get; } = new();
    }
}

namespace AndroidX.AppCompat.Graphics.Drawable
{
    public class DrawerArrowDrawable : Android.Graphics.Drawables.Drawable { public int Color { get; set; } public float Progress { get; set; } }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { } public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { } public Toolbar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public Menu Menu => menu ??= new Menu(Context);
        private Menu menu;
        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, Menu);
        public void SetTitleTextColor(Color color) { } public void SetTitleTextColor(int color) { } public void SetSubtitleTextColor(Color color) { }
        public Android.Graphics.Drawables.Drawable NavigationIcon { get; set; } public Android.Graphics.Drawables.Drawable OverflowIcon { get; set; } public Android.Graphics.Drawables.Drawable Logo { get; set; }
        public void SetNavigationIcon(int resId) => NavigationButton();
        public void SetLogo(int resId) { }
        public void SetNavigationOnClickListener(IOnClickListener listener) { NavigationClickListener = listener; NavigationButton(); }
        /// <summary>As on a device, the navigation button is made when first needed, as the toolbar's first child; a click on it is the navigation click.</summary>
        private void NavigationButton()
        {
            if (navigationButton != null) return;
            navigationButton = new AppCompatImageButton(Context);
            navigationButton.Click += (_, _) => ClickNavigation();
            AddView(navigationButton, 0);
        }
        private AppCompatImageButton navigationButton;
        public IOnClickListener NavigationClickListener { get; private set; }
        public event EventHandler<NavigationClickEventArgs> NavigationClick;
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public void SetOnMenuItemClickListener(IOnMenuItemClickListener listener) => menuListener = listener;
        private IOnMenuItemClickListener menuListener;
        /// <summary>A tap on one of the toolbar's menu items.</summary>
        public bool ClickMenuItem(int id)
        {
            var item = Menu.FindItem(id);
            var args = new MenuItemClickEventArgs(false, item);
            MenuItemClick?.Invoke(this, args);
            return (menuListener?.OnMenuItemClick(item) ?? false) || args.Handled || (item is MenuItem m && (m.Listener?.OnMenuItemClick(item) ?? false));
        }
        public void ClickNavigation() { NavigationClick?.Invoke(this, new NavigationClickEventArgs()); NavigationClickListener?.OnClick(this); }
        public interface IOnMenuItemClickListener { bool OnMenuItemClick(IMenuItem item); }
        public class MenuItemClickEventArgs : EventArgs { public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; } public bool Handled { get; set; } public IMenuItem Item { get; } }
        public class NavigationClickEventArgs : EventArgs { }
        public int ContentInsetStartWithNavigation { get; set; }
        public void SetContentInsetsAbsolute(int l, int r) { }
    }
    public class SearchView : LinearLayout
    {
        public SearchView(Context context) : base(context) { AddParts(context); } public SearchView(Context context, IAttributeSet attrs) : base(context, attrs) { AddParts(context); }
        /// <summary>The views of AppCompat's search view layout that apps look up by AppCompat's ids (the app's Resource class holds them).</summary>
        private void AddParts(Context context)
        {
            foreach (var (name, view) in new (string, View)[] { ("search_button", new ImageView(context)), ("search_src_text", new AutoCompleteTextView(context)), ("search_close_btn", new ImageView(context)) })
            {
                view.Id = Platform.Resources.GetIdentifier(name, "id", null);
                AddView(view);
            }
        }
        public string Query { get; private set; } = "";
        public string QueryHint { get; set; }
        public bool Iconified { get; set; } = true;
        public bool IsIconified => Iconified;
        public int MaxWidth { get; set; }
        public void SetMaxWidth(int width) => MaxWidth = width;
        public bool SubmitButtonEnabled { get; set; }
        public int ImeOptions { get; set; }
        public void SetIconifiedByDefault(bool iconified) => Iconified = iconified;
        public void SetQuery(string query, bool submit)
        {
            Query = query ?? "";
            var change = new QueryTextChangeEventArgs(false, Query);
            QueryTextChange?.Invoke(this, change);
            queryListener?.OnQueryTextChange(Query);
            if (!submit) return;
            QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(false, Query));
            queryListener?.OnQueryTextSubmit(Query);
        }
        public void SetOnQueryTextListener(IOnQueryTextListener listener) => queryListener = listener;
        public void SetOnCloseListener(IOnCloseListener listener) => closeListener = listener;
        /// <summary>
        /// Both listeners are dropped here, so they are never called.
        /// </summary>
        public void SetOnQueryTextFocusChangeListener(IOnFocusChangeListener listener) { }
        public void SetOnSearchClickListener(IOnClickListener listener) { }
        private IOnQueryTextListener queryListener; private IOnCloseListener closeListener;
        public void Close() { Iconified = true; Close2?.Invoke(this, new CloseEventArgs(false)); closeListener?.OnClose(); }
        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;
        public event EventHandler<CloseEventArgs> Close2;
        public interface IOnQueryTextListener { bool OnQueryTextChange(string newText); bool OnQueryTextSubmit(string query); }
        public interface IOnCloseListener { bool OnClose(); }
        public class QueryTextChangeEventArgs : EventArgs { public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; } public bool Handled { get; set; } public string NewText { get; } }
        public class QueryTextSubmitEventArgs : EventArgs { public QueryTextSubmitEventArgs(bool handled, string query) { Handled = handled; Query = query; } public bool Handled { get; set; } public string Query { get; } }
        public class CloseEventArgs : EventArgs { public CloseEventArgs(bool handled) { Handled = handled; } public bool Handled { get; set; } }
    }
    public class AppCompatImageView : ImageView { public AppCompatImageView(Context context) : base(context) { } public AppCompatImageView(Context context, IAttributeSet attrs) : base(context, attrs) { } public AppCompatImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { } }
    public class AppCompatImageButton : ImageButton { public AppCompatImageButton(Context context) : base(context) { } public AppCompatImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class AppCompatTextView : TextView { public AppCompatTextView(Context context) : base(context) { } public AppCompatTextView(Context context, IAttributeSet attrs) : base(context, attrs) { } public AppCompatTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { } }
    public class AppCompatEditText : EditText { public AppCompatEditText(Context context) : base(context) { } public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs) { } public AppCompatEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { } }
    public class AppCompatButton : Button { public AppCompatButton(Context context) : base(context) { } public AppCompatButton(Context context, IAttributeSet attrs) : base(context, attrs) { } public AppCompatButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { } }
    public class AppCompatCheckBox : CheckBox { public AppCompatCheckBox(Context context) : base(context) { } public AppCompatCheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class AppCompatRadioButton : RadioButton { public AppCompatRadioButton(Context context) : base(context) { } public AppCompatRadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class AppCompatSpinner : Spinner { public AppCompatSpinner(Context context) : base(context) { } public AppCompatSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class SwitchCompat : CompoundButton { public SwitchCompat(Context context) : base(context) { } public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class LinearLayoutCompat : LinearLayout { public LinearLayoutCompat(Context context) : base(context) { } public LinearLayoutCompat(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class PopupMenu : Android.Widget.PopupMenu { public PopupMenu(Context context, View anchor) : base(context, anchor) { } }
    public class TooltipCompat { public static void SetTooltipText(View view, string text) { } }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public const int ReceiverExported = 2, ReceiverNotExported = 4, ReceiverVisibleToInstantApps = 1;
        public static int GetColor(Context context, int id) => Platform.Resources.GetColor(id);
        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => Platform.Resources.GetDrawable(id);
        public static Android.Content.Res.ColorStateList GetColorStateList(Context context, int id) => Platform.Resources.GetColorStateList(id, null);
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
        public static Intent RegisterReceiver(Context context, BroadcastReceiver receiver, IntentFilter filter, int flags) => context.RegisterReceiver(receiver, filter);
        /// <summary>
        /// Starts an ordinary service here, where AndroidX starts a foreground service on platforms
        /// that support one.
        /// </summary>
        public static void StartForegroundService(Context context, Intent intent) => context.StartService(intent);
        /// <summary>
        /// Only the primary external directory is returned; AndroidX lists one for every storage
        /// volume.
        /// </summary>
        public static Java.IO.File[] GetExternalFilesDirs(Context context, string type) => new[] { context.GetExternalFilesDir(type) };
        /// <summary>
        /// Null here; AndroidX returns an executor that runs tasks on the main thread.
        /// </summary>
        public static Java.Util.Concurrent.IExecutor GetMainExecutor(Context context) => null;
    }
    public class FileProvider : ContentProvider
    {
        /// <summary>
        /// A file: URI is returned here and the authority is ignored; FileProvider gives a content:
        /// URI under that authority.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.FromFile(file);
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file, string displayName) => Android.Net.Uri.FromFile(file);
    }
    public abstract class ContentProvider : Java.Lang.Object
    {
        public void AttachInfo(Context context, Android.Content.PM.ProviderInfo info) { }
        /// <summary>
        /// Returns 1 whether or not a file was there, and ignores the selection; FileProvider
        /// returns 0 when nothing was deleted.
        /// </summary>
        public virtual int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs) { if (System.IO.File.Exists(uri.Path)) System.IO.File.Delete(uri.Path); return 1; }
    }
    public static class PermissionChecker { public const int PermissionGranted = 0; }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => false;
        public static void FinishAffinity(Android.App.Activity activity) => activity.FinishAffinity();
    }
    public class NotificationCompat
    {
        public const int PriorityHigh = 1, PriorityDefault = 0, PriorityMax = 2, VisibilityPublic = 1;
        public const string CategoryMessage = "msg";
        public class Builder : Java.Lang.Object
        {
            /// <summary>
            /// Only the title and text reach the Notification; the channel id and every other
            /// setting are dropped. Build returns the same object each time instead of a new one.
            /// </summary>
            private readonly Notification n = new();
            public Builder(Context context, string channelId) { }
            public Builder SetContentTitle(string t) { n.Title = t; return this; } public Builder SetContentText(string t) { n.Text = t; return this; }
            public Builder SetSmallIcon(int icon) => this; public Builder SetAutoCancel(bool a) => this; public Builder SetContentIntent(PendingIntent p) => this;
            public Builder SetPriority(int p) => this; public Builder SetVisibility(int v) => this; public Builder SetCategory(string c) => this; public Builder SetStyle(Style s) => this;
            public Builder SetLargeIcon(Bitmap b) => this; public Builder SetColor(int c) => this; public Builder SetDefaults(int d) => this; public Builder SetVibrate(long[] pattern) => this;
            public Builder SetSound(Android.Net.Uri uri) => this; public Builder SetOngoing(bool o) => this; public Builder SetProgress(int max, int p, bool ind) => this; public Builder SetOnlyAlertOnce(bool o) => this;
            public Notification Build() => n;
        }
        public class Style : Java.Lang.Object { }
        public class BigTextStyle : Style { public BigTextStyle BigText(string text) => this; }
    }
    public class NotificationManagerCompat : Java.Lang.Object
    {
        public static NotificationManagerCompat From(Context context) => new();
        public void Notify(int id, Notification n) => ((NotificationManager)Platform.GetSystemService(Context.NotificationService)).Notify(id, n);
        public void Cancel(int id) => ((NotificationManager)Platform.GetSystemService(Context.NotificationService)).Cancel(id);
        /// <summary>
        /// Always true here, whatever the user's settings.
        /// </summary>
        public bool AreNotificationsEnabled() => true;
    }
}

namespace AndroidX.Core.View
{
    public static class ViewCompat
    {
        public static void SetBackground(Android.Views.View view, Android.Graphics.Drawables.Drawable d) => view.Background = d;
        public static void SetElevation(Android.Views.View view, float e) => view.Elevation = e;
        public static void SetBackgroundTintList(Android.Views.View view, Android.Content.Res.ColorStateList tint) => view.BackgroundTintList = tint;
        /// <summary>
        /// Inset listeners and accessibility delegates are ignored here, IsLaidOut and
        /// IsAttachedToWindow are always true, and GetRootWindowInsets returns an empty object
        /// where AndroidX returns null for a view that is not attached.
        /// </summary>
        public static void SetOnApplyWindowInsetsListener(Android.Views.View view, IOnApplyWindowInsetsListener listener) { }
        public static void SetAccessibilityDelegate(Android.Views.View view, AccessibilityDelegateCompat d) { }
        public static bool IsLaidOut(Android.Views.View view) => true;
        public static bool IsAttachedToWindow(Android.Views.View view) => true;
        public static int GenerateViewId() => Android.Views.View.GenerateViewId();
        public static void SetNestedScrollingEnabled(Android.Views.View view, bool enabled) => view.NestedScrollingEnabled = enabled;
        public static void SetImportantForAccessibility(Android.Views.View view, int mode) => view.ImportantForAccessibility = mode;
        public static WindowInsetsCompat GetRootWindowInsets(Android.Views.View view) => new();
    }
    public interface IOnApplyWindowInsetsListener { WindowInsetsCompat OnApplyWindowInsets(Android.Views.View v, WindowInsetsCompat insets); }
    /// <summary>
    /// IsVisible is always false and GetInsets is all zero here, so code that reads keyboard or
    /// system bar sizes sees none.
    /// </summary>
    public class WindowInsetsCompat : Java.Lang.Object { public bool IsVisible(int type) => false; public Android.Graphics.Insets GetInsets(int type) => new(); public static class Type { public static int Ime() => 8; public static int SystemBars() => 7; } }
    public class AccessibilityDelegateCompat : Java.Lang.Object { }
    public static class WindowCompat { public static void SetDecorFitsSystemWindows(Window window, bool fits) { } public static WindowInsetsControllerCompat GetInsetsController(Window w, Android.Views.View v) => new(); }
    public class WindowInsetsControllerCompat : Java.Lang.Object { public bool AppearanceLightStatusBars { get; set; } public void Hide(int types) { } public void Show(int types) { } }
    public static class GravityCompat { public const int Start = 8388611, End = 8388613; }
    public static class MenuItemCompat { public static void SetIconTintList(IMenuItem item, Android.Content.Res.ColorStateList tint) { } }
    public static class MotionEventCompat { }
}

namespace Android.Graphics { public class Insets : Java.Lang.Object { public int Top; public int Bottom; public int Left; public int Right; } }

namespace AndroidX.Core.Graphics
{
    public static class ColorUtils
    {
        /// <summary>
        /// The channels are weighted without sRGB linearisation, unlike AndroidX. For 0x808080 this
        /// gives 128/255 ≈ 0.50, while AndroidX gives about 0.22.
        /// </summary>
        public static double CalculateLuminance(int color) => (0.2126 * ((color >> 16) & 255) + 0.7152 * ((color >> 8) & 255) + 0.0722 * (color & 255)) / 255;
        /// <summary>
        /// There is no range check here, whereas AndroidX throws for an alpha outside 0 to 255. An
        /// alpha of 256 shifts to 0 and clears the alpha.
        /// </summary>
        public static int SetAlphaComponent(int color, int alpha) => (color & 0x00ffffff) | (alpha << 24);
        /// <summary>
        /// There is no interpolation here: a ratio below 0.5 gives c1 and any other gives c2.
        /// Blending black and white at 0.5 therefore gives white, where AndroidX mixes each channel
        /// into mid grey.
        /// </summary>
        public static int BlendARGB(int c1, int c2, float ratio) => ratio < 0.5 ? c1 : c2;
        /// <summary>
        /// AndroidX returns (L1 + 0.05) / (L2 + 0.05), ranging from 1 to 21, while this returns the
        /// luminance difference times 21, ranging from 0 to 21. Black on white gives 21 in both,
        /// but a colour against itself gives 0 here and 1 there.
        /// </summary>
        public static double CalculateContrast(int foreground, int background) => Math.Abs(CalculateLuminance(foreground) - CalculateLuminance(background)) * 21;
    }
    public static class BitmapCompat { public static int GetAllocationByteCount(Bitmap b) => b.ByteCount; }
}
namespace AndroidX.Core.Graphics.Drawable
{
    public static class DrawableCompat
    {
        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable d) => d;
        public static void SetTint(Android.Graphics.Drawables.Drawable d, int color) => d.SetTint(color);
        public static void SetTintList(Android.Graphics.Drawables.Drawable d, Android.Content.Res.ColorStateList tint) => d.SetTintList(tint);
        public static void SetTintMode(Android.Graphics.Drawables.Drawable d, PorterDuff.Mode mode) { }
    }
    /// <summary>
    /// A plain BitmapDrawable is returned, without the corner rounding of a RoundedBitmapDrawable.
    /// </summary>
    public static class RoundedBitmapDrawableFactory { public static Android.Graphics.Drawables.BitmapDrawable Create(Android.Content.Res.Resources res, Bitmap b) => new(res, b); }
}
namespace AndroidX.Core.OS { public static class BuildCompat { public static Android.App.PendingIntentFlags BackgroundPendingIntentFlags => Android.App.PendingIntentFlags.Immutable; } }
namespace AndroidX.Core.Location { public static class LocationManagerCompat { public static bool IsLocationEnabled(Android.Locations.LocationManager lm) => lm.IsLocationEnabled; } }

namespace AndroidX.CardView.Widget
{
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { } public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { } public CardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public float CardElevation { get; set; } public float Radius { get; set; } public float MaxCardElevation { get; set; }
        public Android.Content.Res.ColorStateList CardBackgroundColor { get; private set; } = Android.Content.Res.ColorStateList.ValueOf(Color.White);
        public void SetCardBackgroundColor(int color) => CardBackgroundColor = Android.Content.Res.ColorStateList.ValueOf(new Color(color));
        public void SetCardBackgroundColor(Android.Content.Res.ColorStateList color) => CardBackgroundColor = color;
        public bool UseCompatPadding { get; set; } public bool PreventCornerOverlap { get; set; }
        public void SetContentPadding(int l, int t, int r, int b) { }
    }
}

namespace AndroidX.ConstraintLayout.Widget
{
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context) { } public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public new class LayoutParams : MarginLayoutParams { public LayoutParams(int w, int h) : base(w, h) { } public LayoutParams(ViewGroup.LayoutParams s) : base(s) { } public float HorizontalBias { get; set; } public float VerticalBias { get; set; } public string DimensionRatio { get; set; } public float MatchConstraintPercentWidth { get; set; } }
    }
    /// <summary>
    /// Every ConstraintSet call is a no-op here, so ApplyTo leaves the layout unchanged.
    /// </summary>
    public class ConstraintSet : Java.Lang.Object { public void Clone(ConstraintLayout layout) { } public void ApplyTo(ConstraintLayout layout) { } public void Connect(int a, int b, int c, int d) { } public void Clear(int id, int anchor) { } public void SetVisibility(int id, int v) { } public void ConstrainWidth(int id, int w) { } public void ConstrainPercentWidth(int id, float p) { } }
    public class Guideline : View { public Guideline(Context context) : base(context) { } public Guideline(Context context, IAttributeSet attrs) : base(context, attrs) { } public void SetGuidelinePercent(float p) { } }
    public class Group : View { public Group(Context context) : base(context) { } public Group(Context context, IAttributeSet attrs) : base(context, attrs) { } }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { } public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool Refreshing { get; set; }
        public event EventHandler Refresh;
        private IOnRefreshListener listener;
        public void SetOnRefreshListener(IOnRefreshListener l) => listener = l;
        public void SetDistanceToTriggerSync(int distance) { }
        public void SetColorSchemeColors(params int[] colors) { } public void SetColorSchemeResources(params int[] ids) { } public void SetProgressBackgroundColorSchemeColor(int c) { }
        /// <summary>The user pulls the list down.</summary>
        public void PullToRefresh() { Refreshing = true; Refresh?.Invoke(this, EventArgs.Empty); listener?.OnRefresh(); }
        public interface IOnRefreshListener { void OnRefresh(); }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context) { } public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool Open { get; private set; }
        public void OpenDrawer(int gravity) => Move(true);
        /// <summary>
        /// A single flag covers all drawers here, whatever the gravity or view; AndroidX tracks
        /// each drawer separately.
        /// </summary>
        public void OpenDrawer(View v) => OpenDrawer(0);
        public void CloseDrawer(int gravity) => Move(false);
        /// <summary>As on a device, a drawer that moves tells its state: settling (2), then at rest (0) once opened or closed.</summary>
        private void Move(bool open)
        {
            if (Open == open) return;
            DrawerStateChanged?.Invoke(this, new DrawerStateChangedEventArgs { NewState = 2 });
            Open = open;
            if (open) DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs()); else DrawerClosed?.Invoke(this, new DrawerClosedEventArgs());
            DrawerStateChanged?.Invoke(this, new DrawerStateChangedEventArgs { NewState = 0 });
        }
        public void CloseDrawer(View v) => CloseDrawer(0);
        public void CloseDrawers() => CloseDrawer(0);
        public bool IsDrawerOpen(int gravity) => Open; public bool IsDrawerOpen(View v) => Open;
        /// <summary>
        /// Drawer listeners are dropped here, so only the events are raised, and DrawerSlide never
        /// is.
        /// </summary>
        public void AddDrawerListener(IDrawerListener l) { }
        public void SetDrawerListener(IDrawerListener l) { } public void RemoveDrawerListener(IDrawerListener l) { } public void SetDrawerLockMode(int mode) { }
        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened; public event EventHandler<DrawerClosedEventArgs> DrawerClosed;
        public event EventHandler<DrawerStateChangedEventArgs> DrawerStateChanged; public event EventHandler<DrawerSlideEventArgs> DrawerSlide;
        public interface IDrawerListener { }
        public class DrawerOpenedEventArgs : EventArgs { } public class DrawerClosedEventArgs : EventArgs { }
        public class DrawerStateChangedEventArgs : EventArgs { public int NewState { get; set; } } public class DrawerSlideEventArgs : EventArgs { public float SlideOffset { get; set; } }
        public const int LockModeUnlocked = 0, LockModeLockedClosed = 1;
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => null;
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public virtual int GetItemPosition(Java.Lang.Object @object) => -1;
        public void NotifyDataSetChanged() => Changed?.Invoke();
        internal event Action Changed;
    }
    public class ViewPager : ViewGroup
    {
        public ViewPager(Context context) : base(context) { } public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        private PagerAdapter adapter;
        /// <summary>
        /// Setting the adapter, and each NotifyDataSetChanged, instantiates every page at once
        /// whatever OffscreenPageLimit says; AndroidX keeps only the current page and its
        /// neighbours.
        /// </summary>
        public PagerAdapter Adapter { get => adapter; set { adapter = value; Populate(); if (adapter != null) adapter.Changed += Populate; } }
        public int CurrentItem { get; set; }
        public int OffscreenPageLimit { get; set; }
        /// <summary>
        /// PageSelected is raised even when the item does not change, while setting CurrentItem
        /// directly raises nothing; AndroidX reports only real changes.
        /// </summary>
        public void SetCurrentItem(int item, bool smooth) { CurrentItem = item; PageSelected?.Invoke(this, new PageSelectedEventArgs(item)); }
        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public event EventHandler<PageScrolledEventArgs> PageScrolled;
        /// <summary>
        /// Page change listeners are dropped, so only the PageSelected event reports changes.
        /// </summary>
        public void AddOnPageChangeListener(IOnPageChangeListener l) { }
        public void ClearOnPageChangeListeners() { }
        public void RemoveOnPageChangeListener(IOnPageChangeListener l) { }
        public const int ScrollStateIdle = 0, ScrollStateDragging = 1, ScrollStateSettling = 2;
        private void Populate()
        {
            RemoveAllViews();
            if (adapter == null) return;
            for (var i = 0; i < adapter.Count; i++) adapter.InstantiateItem(this, i);
        }
        public interface IOnPageChangeListener { void OnPageScrollStateChanged(int state); void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels); void OnPageSelected(int position); }
        public class PageSelectedEventArgs : EventArgs { public PageSelectedEventArgs(int p) { Position = p; } public int Position { get; } }
        public class PageScrolledEventArgs : EventArgs { }
    }
}

namespace AndroidX.Preference
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => SharedPreferences.Get(context.PackageName + "_preferences");
    }
    public class Preference : Java.Lang.Object
    {
        public Preference(Context context) { Context = context; } public Preference(Context context, IAttributeSet attrs) : this(context) { }
        public Context Context { get; }
        public string Key { get; set; } public string Title { get; set; } public string Summary { get; set; }
        public Java.Lang.ICharSequence TitleFormatted { get => new Java.Lang.String(Title); set => Title = value?.ToString(); }
        public Java.Lang.ICharSequence SummaryFormatted { get => new Java.Lang.String(Summary); set => Summary = value?.ToString(); }
        public bool Enabled { get; set; } = true; public bool Visible { get; set; } = true; public bool Selectable { get; set; } = true; public bool Persistent { get; set; } = true;
        public bool IconSpaceReserved { get; set; }
        public event EventHandler<PreferenceChangeEventArgs> PreferenceChange;
        public event EventHandler<PreferenceClickEventArgs> PreferenceClick;
        public IOnPreferenceChangeListener OnPreferenceChangeListener { get; set; }
        public IOnPreferenceClickListener OnPreferenceClickListener { get; set; }
        public void SetTitle(int id) => Title = Context.GetString(id);
        public void SetSummary(int id) => Summary = Context.GetString(id);
        protected ISharedPreferences Store => PreferenceManager.GetDefaultSharedPreferences(Context);
        /// <summary>The user changes the preference: its listeners may refuse the value.</summary>
        public bool Change(Java.Lang.Object value)
        {
            var args = new PreferenceChangeEventArgs(true, this, value);
            PreferenceChange?.Invoke(this, args);
            return args.Handled && (OnPreferenceChangeListener?.OnPreferenceChange(this, value) ?? true);
        }
        public bool Click() { var a = new PreferenceClickEventArgs(false, this); PreferenceClick?.Invoke(this, a); return (OnPreferenceClickListener?.OnPreferenceClick(this) ?? false) || a.Handled; }
        public interface IOnPreferenceChangeListener { bool OnPreferenceChange(Preference preference, Java.Lang.Object newValue); }
        public interface IOnPreferenceClickListener { bool OnPreferenceClick(Preference preference); }
        public class PreferenceChangeEventArgs : EventArgs { public PreferenceChangeEventArgs(bool handled, Preference p, Java.Lang.Object v) { Handled = handled; Preference = p; NewValue = v; } public bool Handled { get; set; } public Preference Preference { get; } public Java.Lang.Object NewValue { get; } }
        public class PreferenceClickEventArgs : EventArgs { public PreferenceClickEventArgs(bool handled, Preference p) { Handled = handled; Preference = p; } public bool Handled { get; set; } public Preference Preference { get; } }
    }
    public class TwoStatePreference : Preference
    {
        public TwoStatePreference(Context context) : base(context) { }
        /// <summary>
        /// The value is read from and written to the default preferences under Key on every access,
        /// whatever Persistent says; AndroidX keeps it in the preference and stores it only when
        /// the preference is persistent.
        /// </summary>
        public bool Checked { get => Store.GetBoolean(Key, false); set => Store.Edit().PutBoolean(Key, value).Apply(); }
    }
    public class SwitchPreference : TwoStatePreference { public SwitchPreference(Context c) : base(c) { } }
    public class SwitchPreferenceCompat : TwoStatePreference { public SwitchPreferenceCompat(Context c) : base(c) { } }
    public class CheckBoxPreference : TwoStatePreference { public CheckBoxPreference(Context c) : base(c) { } }
    public class EditTextPreference : Preference { public EditTextPreference(Context c) : base(c) { } public string Text { get => Store.GetString(Key, null); set => Store.Edit().PutString(Key, value).Apply(); } }
    public class ListPreference : Preference
    {
        public ListPreference(Context c) : base(c) { }
        public string Value { get => Store.GetString(Key, null); set => Store.Edit().PutString(Key, value).Apply(); }
        public string[] GetEntries() => entries; public string[] GetEntryValues() => values;
        private string[] entries = Array.Empty<string>(), values = Array.Empty<string>();
        public void SetEntries(string[] e) => entries = e; public void SetEntryValues(string[] v) => values = v;
        public void SetEntries(Java.Lang.ICharSequence[] e) => entries = e.Select(x => x.ToString()).ToArray(); public void SetEntryValues(Java.Lang.ICharSequence[] v) => values = v.Select(x => x.ToString()).ToArray();
        public string Entry => Array.IndexOf(values, Value) is var i and >= 0 && i < entries.Length ? entries[i] : null;
        public void SetValueIndex(int index) => Value = values[index];
        public int FindIndexOfValue(string value) => Array.IndexOf(values, value);
    }
    /// <summary>
    /// Min and Max do not limit Value here, unlike AndroidX, which clamps it.
    /// </summary>
    public class SeekBarPreference : Preference { public SeekBarPreference(Context c) : base(c) { } public int Value { get => Store.GetInt(Key, 0); set => Store.Edit().PutInt(Key, value).Apply(); } public int Max { get; set; } public int Min { get; set; } }
    public class PreferenceGroup : Preference
    {
        public PreferenceGroup(Context c) : base(c) { }
        private readonly List<Preference> items = new();
        public int PreferenceCount => items.Count;
        public Preference GetPreference(int i) => items[i];
        public bool AddPreference(Preference p) { items.Add(p); return true; }
        public bool RemovePreference(Preference p) => items.Remove(p);
        public void RemoveAll() => items.Clear();
        /// <summary>
        /// Direct children are searched before nested groups, so when a key is used twice the
        /// shallower match wins; AndroidX searches depth first in order.
        /// </summary>
        public Preference FindPreference(string key) => items.FirstOrDefault(p => p.Key == key) ?? items.OfType<PreferenceGroup>().Select(g => g.FindPreference(key)).FirstOrDefault(p => p != null);
    }
    public class PreferenceCategory : PreferenceGroup { public PreferenceCategory(Context c) : base(c) { } }
    public class PreferenceScreen : PreferenceGroup { public PreferenceScreen(Context c) : base(c) { } }
    /// <summary>Builds its screen from an XML preferences file of the app (res/xml).</summary>
    public abstract class PreferenceFragmentCompat : AndroidX.Fragment.App.Fragment
    {
        public PreferenceScreen PreferenceScreen { get; set; }
        /// <summary>
        /// Setting SharedPreferencesName does not change where the preferences read and write,
        /// since they always use their context's default preferences.
        /// </summary>
        public PreferenceManagerInstance PreferenceManager { get; } = new();
        public abstract void OnCreatePreferences(Bundle savedInstanceState, string rootKey);
        public override void OnCreate(Bundle savedInstanceState) { base.OnCreate(savedInstanceState); OnCreatePreferences(savedInstanceState, null); }
        public void AddPreferencesFromResource(int id) => SetPreferencesFromResource(id, null);
        public void SetPreferencesFromResource(int id, string rootKey)
        {
            PreferenceScreen = new PreferenceScreen(Activity);
            var xml = Platform.Resources.Xml("xml", id);
            if (xml != null) Fill(xml.Root, PreferenceScreen);
        }
        private void Fill(System.Xml.Linq.XElement parent, PreferenceGroup group)
        {
            foreach (var e in parent.Elements())
            {
                string A(string n) => e.Attributes().FirstOrDefault(a => a.Name.LocalName == n)?.Value;
                // Only key, title and summary are read from the XML, so other attributes are lost.
                // An element that names no known Preference type becomes a plain Preference, where
                // AndroidX's inflater fails.
                var type = typeof(Preference).Assembly.GetTypes().FirstOrDefault(t => t.Name == e.Name.LocalName.Split('.').Last() && typeof(Preference).IsAssignableFrom(t)) ?? typeof(Preference);
                var p = (Preference)Activator.CreateInstance(type, Activity);
                p.Key = A("key"); p.Title = Platform.Resources.Text(A("title")); p.Summary = Platform.Resources.Text(A("summary"));
                group.AddPreference(p);
                if (p is PreferenceGroup g) Fill(e, g);
            }
        }
        public Preference FindPreference(string key) => PreferenceScreen?.FindPreference(key);
        public T FindPreference<T>(string key) where T : Preference => FindPreference(key) as T;
        /// <summary>
        /// Null here, where AndroidX returns the RecyclerView that lists the preferences.
        /// </summary>
        public RecyclerView.Widget.RecyclerView ListView { get; } = null;
        public class PreferenceManagerInstance : Java.Lang.Object { public string SharedPreferencesName { get; set; } public ISharedPreferences SharedPreferences => Android.Content.SharedPreferences.Get(SharedPreferencesName ?? Platform.PackageName + "_preferences"); }
    }
}

namespace AndroidX.Work
{
    public class Data : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new();
        public string GetString(string key) => values.TryGetValue(key, out var v) ? v as string : null;
        public int GetInt(string key, int def) => values.TryGetValue(key, out var v) && v is int i ? i : def;
        public bool GetBoolean(string key, bool def) => values.TryGetValue(key, out var v) && v is bool b ? b : def;
        public class Builder : Java.Lang.Object
        {
            private readonly Data data = new();
            public Builder PutString(string k, string v) { data.values[k] = v; return this; } public Builder PutInt(string k, int v) { data.values[k] = v; return this; } public Builder PutBoolean(string k, bool v) { data.values[k] = v; return this; }
            public Data Build() => data;
        }
    }
    public class WorkerParameters : Java.Lang.Object { public WorkerParameters(Data input) { InputData = input; } public Data InputData { get; } public Java.Util.UUID Id { get; } = Java.Util.UUID.RandomUUID(); }
    public abstract class ListenableWorker : Java.Lang.Object
    {
        protected ListenableWorker(Context context, WorkerParameters parameters) { ApplicationContext = context; InputData = parameters.InputData; }
        public Context ApplicationContext { get; }
        public Data InputData { get; }
        public bool IsStopped => false;
        /// <summary>
        /// Every factory returns a bare Result, so success, failure and retry cannot be told apart
        /// and nothing acts on them.
        /// </summary>
        public class Result : Java.Lang.Object { public static Result InvokeSuccess() => new(); public static Result InvokeFailure() => new(); public static Result InvokeRetry() => new(); public static Result InvokeSuccess(Data d) => new(); }
    }
    public abstract class Worker : ListenableWorker
    {
        protected Worker(Context context, WorkerParameters parameters) : base(context, parameters) { }
        public abstract Result DoWork();
        public void SetProgressAsync(Data data) { }
    }
    public abstract class WorkRequest : Java.Lang.Object { internal Type Worker; internal Data Input = new(); public Java.Util.UUID Id { get; } = Java.Util.UUID.RandomUUID(); }
    public class OneTimeWorkRequest : WorkRequest
    {
        public static OneTimeWorkRequest From(Type worker) => new() { Worker = worker };
        public class Builder : Java.Lang.Object
        {
            private readonly OneTimeWorkRequest r = new();
            public Builder(Type worker) { r.Worker = worker; }
            public static Builder From<T>() => new(typeof(T));
            /// <summary>
            /// Tags, constraints, expedition and initial delay are ignored, so the work runs at
            /// once even without a network.
            /// </summary>
            public Builder SetInputData(Data d) { r.Input = d; return this; } public Builder AddTag(string t) => this; public Builder SetConstraints(Constraints c) => this;
            public Builder SetExpedited(OutOfQuotaPolicy p) => this; public Builder SetInitialDelay(long d, Java.Util.Concurrent.TimeUnit u) => this;
            public OneTimeWorkRequest Build() => r;
        }
    }
    public enum OutOfQuotaPolicy { RunAsNonExpeditedWorkRequest, DropWorkRequest }
    public enum ExistingWorkPolicy { Replace, Keep, Append, AppendOrReplace }
    public class Constraints : Java.Lang.Object { public class Builder : Java.Lang.Object { public Builder SetRequiredNetworkType(NetworkType t) => this; public Constraints Build() => new(); } }
    public enum NetworkType { NotRequired, Connected }
    public interface IOperation { }
    public class Operation : Java.Lang.Object, IOperation { }
    /// <summary>Runs each enqueued worker at once on a worker thread.</summary>
    public class WorkManager : Java.Lang.Object
    {
        private static readonly WorkManager instance = new();
        public static WorkManager GetInstance(Context context) => instance;
        public static WorkManager Instance => instance;
        public IOperation Enqueue(WorkRequest request) { Run(request); return new Operation(); }
        public IOperation Enqueue(IList<WorkRequest> requests) { foreach (var r in requests) Run(r); return new Operation(); }
        /// <summary>
        /// The unique-work name and policy are ignored, so Keep still runs the new request, and the
        /// cancel calls stop nothing.
        /// </summary>
        public IOperation EnqueueUniqueWork(string name, ExistingWorkPolicy policy, OneTimeWorkRequest request) { Run(request); return new Operation(); }
        public IOperation CancelAllWorkByTag(string tag) => new Operation();
        public IOperation CancelUniqueWork(string name) => new Operation();
        /// <summary>
        /// The worker's Result is discarded, so nothing retries it or records its outcome, as
        /// AndroidX does.
        /// </summary>
        private static void Run(WorkRequest r) => System.Threading.Tasks.Task.Run(() => ((Worker)Activator.CreateInstance(r.Worker, Platform.Application, new WorkerParameters(r.Input))).DoWork());
    }
}

namespace AndroidX.Browser.CustomTabs
{
    public class CustomTabsIntent : Java.Lang.Object
    {
        public Intent Intent { get; } = new(Intent.ActionView);
        /// <summary>
        /// No browser is opened here: the URL is set on the intent and appended to the static
        /// Launched list, which keeps every URL launched in the process.
        /// </summary>
        public void LaunchUrl(Context context, Android.Net.Uri url) { Intent.Data = url; Launched.Add(url.ToString()); }
        public static readonly List<string> Launched = new();
        public class Builder : Java.Lang.Object { public Builder SetShowTitle(bool s) => this; public Builder SetToolbarColor(int c) => this; public Builder SetUrlBarHidingEnabled(bool e) => this; public Builder EnableUrlBarHiding() => this; public CustomTabsIntent Build() => new(); }
    }
}
namespace AndroidX.Collection { public class ArrayMap<TKey, TValue> : Dictionary<TKey, TValue> { } public class LruCache : Android.Util.LruCache { public LruCache(int max) : base(max) { } } }
namespace AndroidX.Concurrent.Futures { public class CallbackToFutureAdapter { } }
namespace AndroidX.ExifInterface.Media
{
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation", TagGpsLatitude = "GPSLatitude", TagGpsLongitude = "GPSLongitude", TagDatetime = "DateTime";
        public const int OrientationNormal = 1, OrientationRotate90 = 6, OrientationRotate180 = 3, OrientationRotate270 = 8, OrientationUndefined = 0;
        private readonly Dictionary<string, string> values = new();
        /// <summary>
        /// The path, stream or descriptor is never read, so the attributes start empty,
        /// GetAttributeInt gives its default and SaveAttributes writes nothing.
        /// </summary>
        public ExifInterface(string path) { } public ExifInterface(System.IO.Stream stream) { } public ExifInterface(Java.IO.FileDescriptor descriptor) { }
        public int GetAttributeInt(string tag, int def) => values.TryGetValue(tag, out var v) && int.TryParse(v, out var i) ? i : def;
        public string GetAttribute(string tag) => values.TryGetValue(tag, out var v) ? v : null;
        public void SetAttribute(string tag, string value) => values[tag] = value;
        public void SetAltitude(double altitude) => values["GPSAltitude"] = altitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
        /// <summary>
        /// Latitude and longitude are stored here as decimal strings; EXIF keeps them as degree,
        /// minute and second rationals with separate reference tags.
        /// </summary>
        public void SetLatLong(double lat, double lon) { values[TagGpsLatitude] = lat.ToString(System.Globalization.CultureInfo.InvariantCulture); values[TagGpsLongitude] = lon.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        public void SaveAttributes() { }
    }
}
namespace AndroidX.Navigation.Fragment
{
    /// <summary>Hosts the destinations of a navigation graph (res/navigation): its start destination
    /// first, then the one each action leads to.</summary>
    public class NavHostFragment : AndroidX.Fragment.App.Fragment
    {
        private FrameLayout container;
        public NavController NavController => controller ??= new NavController(this);
        private NavController controller;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.container = new FrameLayout(inflater.Context) { Id = View.GenerateViewId() };
            return this.container;
        }
        internal int ContainerId => container.Id;
    }
    public class NavController : Java.Lang.Object
    {
        private readonly NavHostFragment host;
        private System.Xml.Linq.XElement graph;
        private System.Xml.Linq.XElement current;
        internal NavController(NavHostFragment host) { this.host = host; }
        public int CurrentDestinationId => current == null ? 0 : Platform.Resources.IdOf(Attr(current, "id"));
        private static string Attr(System.Xml.Linq.XElement e, string name) => e.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;
        public void SetGraph(int graphResId, Bundle startDestinationArgs)
        {
            graph = Platform.Resources.Xml("navigation", graphResId)?.Root ?? throw new Android.Content.Res.Resources.NotFoundException("navigation " + graphResId);
            Show(graph.Elements().First(e => Attr(e, "id") == Attr(graph, "startDestination")?.Replace("@id/", "@+id/") || Attr(e, "id")?.Split('/').Last() == Attr(graph, "startDestination")?.Split('/').Last()), startDestinationArgs);
        }
        public void Navigate(int resId) => Navigate(resId, null);
        public void Navigate(int resId, Bundle args)
        {
            var action = (current?.Elements() ?? Enumerable.Empty<System.Xml.Linq.XElement>()).Concat(graph.Elements())
                .FirstOrDefault(e => e.Name.LocalName == "action" && Platform.Resources.IdOf(Attr(e, "id")) == resId);
            var target = action != null ? Attr(action, "destination") : null;
            var destination = graph.Elements().FirstOrDefault(e => e.Name.LocalName != "action" &&
                (target != null ? Attr(e, "id")?.Split('/').Last() == target.Split('/').Last() : Platform.Resources.IdOf(Attr(e, "id")) == resId))
                ?? throw new Java.Lang.IllegalArgumentException("No destination for " + resId);
            Show(destination, args);
        }
        /// <summary>
        /// Always false and nothing is popped, since Show replaces the destination without a back
        /// stack; AndroidX returns to the previous destination.
        /// </summary>
        public bool NavigateUp() => false;
        private void Show(System.Xml.Linq.XElement destination, Bundle args)
        {
            current = destination;
            var type = Platform.AppAssembly.GetTypes().Concat(typeof(Platform).Assembly.GetTypes()).First(t => t.FullName == Attr(destination, "name") || t.Name == Attr(destination, "name")?.Split('.').Last());
            var fragment = (AndroidX.Fragment.App.Fragment)Activator.CreateInstance(type);
            fragment.Arguments = args;
            host.ChildFragmentManager.BeginTransaction().Replace(host.ContainerId, fragment).Commit();
        }
    }
}
