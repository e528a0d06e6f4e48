// Stand-in for Android.Views: views as plain objects in a tree (ids, visibility, text, clicks, focus,
// layout parameters), the layout inflater that builds them from the app's own res/layout files, menus
// from res/menu, key and touch events, and the window.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;

namespace Android.Views
{
    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        public ContextThemeWrapper(Context context, int theme) : base(context) { }
    }

    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    [Flags] public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, Center = 17, CenterHorizontal = 1, CenterVertical = 16, Start = 8388611, End = 8388613, FillHorizontal = 7, FillVertical = 112, Fill = 119, ClipHorizontal = 8, ClipVertical = 128 }
    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }
    public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }
    [Flags] public enum SoftInput { AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48, AdjustUnspecified = 0, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, StateUnspecified = 0 }
    [Flags] public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024, Secure = 8192, DrawsSystemBarBackgrounds = unchecked((int)0x80000000), TranslucentStatus = 0x4000000, ForceNotFullscreen = 2048 }
    public enum WindowFeatures { NoTitle = 1, ActionBar = 8 }
    [Flags] public enum SystemUiFlags { Visible = 0, LowProfile = 1, HideNavigation = 2, Fullscreen = 4, LayoutStable = 256, LayoutHideNavigation = 512, LayoutFullscreen = 1024, Immersive = 2048, ImmersiveSticky = 4096, LightStatusBar = 8192 }
    public enum ViewTreeObserverGlobalLayoutListener { }
    public enum LayoutDirection { Ltr = 0, Rtl = 1 }
    public enum ScrollAxis { None = 0, Horizontal = 1, Vertical = 2 }
    public enum DragEvent { }

    public interface IMenu
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(string title);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        void Clear();
        void RemoveItem(int id);
        bool HasVisibleItems { get; }
        bool PerformIdentifierAction(int id, MenuPerformFlags flags);
    }
    public interface IMenuItem : IDisposable
    {
        int ItemId { get; }
        IContextMenuContextMenuInfo MenuInfo { get; }
        string TitleFormatted { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetIcon(int icon);
        IMenuItem SetIcon(Graphics.Drawables.Drawable icon);
        IMenuItem SetChecked(bool isChecked);
        IMenuItem SetShowAsAction(ShowAsAction action);
        IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener listener);
        IMenuItem SetActionView(View view);
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsChecked { get; }
        View ActionView { get; }
        Graphics.Drawables.Drawable Icon { get; }
        ISubMenu SubMenu { get; }
        bool HasSubMenu { get; }
    }
    public interface ISubMenu : IMenu { }
    public interface IMenuItemOnMenuItemClickListener { bool OnMenuItemClick(IMenuItem item); }
    [Flags] public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }

    public class Menu : Java.Lang.Object, ISubMenu
    {
        private readonly List<MenuItem> items = new();
        public Menu(Context context) { Context = context; }
        public Context Context { get; }
        public IReadOnlyList<MenuItem> Items => items;
        public int Size() => items.Count;
        public IMenuItem GetItem(int index) => items[index];
        public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id) ?? items.Select(i => i.Sub?.FindItem(id)).FirstOrDefault(i => i != null);
        public IMenuItem Add(string title) => Add(0, 0, 0, title);
        /// <summary>
        /// The group id and order are ignored, so items keep the order they were added in. Android
        /// sorts menu items by their order value.
        /// </summary>
        public IMenuItem Add(int groupId, int itemId, int order, string title) { var i = new MenuItem(this, itemId, title); items.Add(i); return i; }
        public void Clear() => items.Clear();
        public void RemoveItem(int id) => items.RemoveAll(i => i.ItemId == id);
        public bool HasVisibleItems => items.Any(i => i.IsVisible);
        /// <summary>
        /// Only the item's own click listener runs, even for a disabled item, and with no listener
        /// the result is false. Android skips disabled items and otherwise passes the item on to
        /// the menu's callback, such as OnOptionsItemSelected.
        /// </summary>
        public bool PerformIdentifierAction(int id, MenuPerformFlags flags) => FindItem(id) is MenuItem m && (m.Listener?.OnMenuItemClick(m) ?? false);
    }
    [Flags] public enum MenuPerformFlags { None = 0, PerformNoClose = 1 }
    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        public IContextMenuContextMenuInfo MenuInfo { get; internal set; }
        private readonly Menu menu;
        internal MenuItem(Menu menu, int id, string title) { this.menu = menu; ItemId = id; TitleFormatted = title; }
        public int ItemId { get; }
        public string TitleFormatted { get; private set; }
        public string Title => TitleFormatted;
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsChecked { get; private set; }
        public View ActionView { get; private set; }
        public Graphics.Drawables.Drawable Icon { get; private set; }
        internal Menu Sub { get; set; }
        public ISubMenu SubMenu => Sub;
        public bool HasSubMenu => Sub != null;
        public IMenuItemOnMenuItemClickListener Listener { get; private set; }
        public IMenuItem SetTitle(string title) { TitleFormatted = title; return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetIcon(int icon) => this;
        public IMenuItem SetIcon(Graphics.Drawables.Drawable icon) { Icon = icon; return this; }
        public IMenuItem SetChecked(bool isChecked) { IsChecked = isChecked; return this; }
        public IMenuItem SetShowAsAction(ShowAsAction action) => this;
        public IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener listener) { Listener = listener; return this; }
        public IMenuItem SetActionView(View view) { ActionView = view; return this; }
    }

    public class MenuInflater : Java.Lang.Object
    {
        private readonly Context context;
        public MenuInflater(Context context) { this.context = context; }
        public void Inflate(int menuRes, IMenu menu)
        {
            var xml = App.Platform.Resources.Xml("menu", menuRes);
            // An unknown menu resource leaves the menu as it was, where Android throws
            // Resources.NotFoundException.
            if (xml != null) Fill(xml.Root, (Menu)menu);
        }
        private void Fill(XElement parent, Menu menu)
        {
            foreach (var e in parent.Elements())
            {
                if (e.Name.LocalName == "group") { Fill(e, menu); continue; }
                if (e.Name.LocalName != "item") continue;
                var res = App.Platform.Resources;
                // Only id, title, visible, actionLayout, actionViewClass and a nested menu are
                // read. The icon, enabled, checkable, showAsAction and order attributes, and a
                // group's own attributes, have no effect, unlike Android.
                var item = (MenuItem)menu.Add(0, res.IdOf(Attr(e, "id")), 0, res.Text(Attr(e, "title")));
                item.SetVisible(Attr(e, "visible") != "false");
                var actionLayout = Attr(e, "actionLayout");
                if (actionLayout != null) item.SetActionView(new LayoutInflater(context).Inflate(res.IdOf(actionLayout), null));
                var actionViewClass = Attr(e, "actionViewClass");
                if (actionViewClass != null) item.SetActionView((View)Activator.CreateInstance(App.Platform.ViewType(actionViewClass, actionViewClass.Split('.').Last()), context));
                var sub = e.Element("menu");
                if (sub != null) { item.Sub = new Menu(context); Fill(sub, item.Sub); }
            }
        }
        internal static string Attr(XElement e, string name) => e.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;
    }

    /// <summary>Builds views from the app's layout files: each element becomes the view class of its name
    /// (the stand-in's or the app's own), with its id, text, hint, visibility and children.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        public LayoutInflater(Context context) { Context = context; }
        public Context Context { get; }
        public static LayoutInflater From(Context context) => new(context);
        public static LayoutInflater FromContext(Context context) => new(context);
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        /// <summary>
        /// A non-null root is used only to attach the view or to take merge children. Android also
        /// uses it to turn the layout_ attributes into layout parameters.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var xml = App.Platform.Resources.Xml("layout", resource) ?? throw new Content.Res.Resources.NotFoundException("layout " + resource);
            var view = Create(xml.Root, root);
            if (attachToRoot && root != null) { root.AddView(view); return root; }
            return view;
        }
        private View Create(XElement e, ViewGroup parent)
        {
            var name = e.Name.LocalName;
            // Merge children go into the parent even when attachToRoot is false, and a merge with
            // no parent is not refused. Android throws an InflateException in both cases.
            if (name is "merge" && parent != null) { foreach (var c in e.Elements()) parent.AddView(Create(c, parent)); return parent; }
            if (name is "include")
            {
                var layout = MenuInflater.Attr(e, "layout");
                // Only the include's id is applied to the included view. Android also applies its
                // visibility and layout_ attributes.
                var included = Inflate(App.Platform.Resources.IdOf(layout), null, false);
                var id = MenuInflater.Attr(e, "id");
                if (id != null) included.Id = App.Platform.Resources.IdOf(id);
                return included;
            }
            if (name is "fragment" or "androidx.fragment.app.FragmentContainerView")
            {
                // A fragment declared in the layout: a frame with the layout's id, the fragment
                // added to the activity in it at once (as the inflater does on a device).
                var frame = new Widget.FrameLayout(Context);
                frame.Apply(e);
                var className = MenuInflater.Attr(e, "name") ?? MenuInflater.Attr(e, "class");
                if (className != null && Context is AndroidX.Fragment.App.FragmentActivity host)
                {
                    var fragmentType = App.Platform.AppAssembly.GetTypes().Concat(typeof(View).Assembly.GetTypes())
                        .First(t => t.FullName == className || t.Name == className.Split('.').Last());
                    var fragment = (AndroidX.Fragment.App.Fragment)Activator.CreateInstance(fragmentType);
                    host.SupportFragmentManager.AddInLayout(fragment, frame);
                    var graph = MenuInflater.Attr(e, "navGraph");
                    if (graph != null && fragment is AndroidX.Navigation.Fragment.NavHostFragment navHost)
                        navHost.NavController.SetGraph(App.Platform.Resources.IdOf(graph), null);
                }
                return frame;
            }
            var type = App.Platform.ViewType(name.Contains('.') ? name : name, name.Split('.').Last());
            var attrs = new AttributeSet(e);
            var view = (View)(type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) }) is { } c2
                ? c2.Invoke(new object[] { Context, attrs })
                : Activator.CreateInstance(type, Context));
            view.Apply(e);
            if (view is ViewGroup group && type.Assembly == typeof(View).Assembly)
                foreach (var child in e.Elements()) group.AddView(Create(child, group));
            else if (view is ViewGroup custom)
                foreach (var child in e.Elements()) custom.AddView(Create(child, custom));
            view.FinishInflate();
            return view;
        }
    }

    public partial class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context) { }
        protected View(IntPtr javaReference, Runtime.JniHandleOwnership transfer) { }
        public Context Context { get; }
        public Content.Res.Resources Resources => App.Platform.Resources;
        public int Id { get; set; } = -1;
        public Java.Lang.Object Tag { get; set; }
        private readonly Dictionary<int, Java.Lang.Object> tags = new();
        public void SetTag(int key, Java.Lang.Object tag) => tags[key] = tag;
        public Java.Lang.Object GetTag(int key) => tags.TryGetValue(key, out var t) ? t : null;
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Clickable { get; set; } = true;
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; } = true;
        public bool FocusableInTouchMode { get; set; }
        public bool Selected { get; set; }
        public bool Activated { get; set; }
        public bool Pressed { get; set; }
        public bool HapticFeedbackEnabled { get; set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public bool HorizontalScrollBarEnabled { get; set; }
        public bool NestedScrollingEnabled { get; set; }
        public bool SoundEffectsEnabled { get; set; }
        public bool IsShown => Visibility == ViewStates.Visible && (Parent == null || Parent.IsShown);
        /// <summary>
        /// These are fixed answers: every view counts as attached and laid out, even one never
        /// added to a window, and touch mode is always off.
        /// </summary>
        public bool IsAttachedToWindow => true;
        public bool IsLaidOut => true;
        public bool IsInTouchMode => false;
        public bool HasFocus => IsFocused;
        public bool IsFocused { get; private set; }
        public float Alpha { get; set; } = 1;
        public float Elevation { get; set; }
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float TranslationZ { get; set; }
        public float Rotation { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public float PivotX { get; set; }
        public float PivotY { get; set; }
        /// <summary>
        /// Position is not kept: GetX and GetY give 0 and SetX and SetY are ignored. In Android, X
        /// is Left plus TranslationX.
        /// </summary>
        public float GetX() => 0; public float GetY() => 0; public void SetX(float x) { } public void SetY(float y) { }
        public void SetZ(float z) { }
        /// <summary>
        /// Every view starts at 100 by 40, not Android's 0 by 0 before layout. These sizes change
        /// only when set directly or through SetMeasuredDimension.
        /// </summary>
        public int Width { get; set; } = 100;
        public int Height { get; set; } = 40;
        public int MeasuredWidth => Width;
        public int MeasuredHeight => Height;
        public int MinimumHeight { get; set; }
        public int MinimumWidth { get; set; }
        /// <summary>
        /// Left and Top are always 0, so Right and Bottom equal Width and Height. The locations and
        /// rectangles below likewise ignore where the view sits.
        /// </summary>
        public int Left => 0; public int Top => 0; public int Right => Width; public int Bottom => Height;
        public int PaddingLeft { get; private set; } public int PaddingTop { get; private set; } public int PaddingRight { get; private set; } public int PaddingBottom { get; private set; }
        public int PaddingStart => PaddingLeft; public int PaddingEnd => PaddingRight;
        public int ScrollX { get; set; } public int ScrollY { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public LayoutDirection LayoutDirection { get; set; }
        public int ImportantForAccessibility { get; set; }
        public string ContentDescription { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Graphics.Drawables.Drawable Background { get; set; }
        public Graphics.Drawables.Drawable Foreground { get; set; }
        public Content.Res.ColorStateList BackgroundTintList { get; set; }
        public Content.Res.ColorStateList ForegroundTintList { get; set; }
        public ViewGroup Parent { get; internal set; }
        public View RootView => Parent?.RootView ?? this;
        public ViewTreeObserver ViewTreeObserver { get; } = new();
        public Animations.Animation Animation { get; set; }
        public SystemUiFlags SystemUiVisibility { get; set; }
        public int SystemUiFlags { get; set; }
        /// <summary>
        /// Gives a new main-looper handler on each call, even for a detached view, where Android
        /// gives null until the view is attached.
        /// </summary>
        public Handler Handler => new(Looper.MainLooper);
        public IOnClickListener ClickListener { get; private set; }
        public IOnLongClickListener LongClickListener { get; private set; }
        public IOnKeyListener KeyListener { get; private set; }
        public IOnTouchListener TouchListener { get; private set; }
        public IOnFocusChangeListener FocusChangeListener { get; private set; }
        public event EventHandler Click;
        public bool HasOnClickListeners => ClickListener != null || Click != null;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<KeyEventArgs> KeyPress;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;
        public event EventHandler ViewAttachedToWindow;
        public event EventHandler ViewDetachedFromWindow;
        public void SetOnClickListener(IOnClickListener listener) => ClickListener = listener;
        public virtual void SetOnLongClickListener(IOnLongClickListener listener) => LongClickListener = listener;
        public void SetOnKeyListener(IOnKeyListener listener) => KeyListener = listener;
        public void SetOnTouchListener(IOnTouchListener listener) => TouchListener = listener;
        public void SetOnFocusChangeListener(IOnFocusChangeListener listener) => FocusChangeListener = listener;
        public IOnFocusChangeListener OnFocusChangeListener { get => FocusChangeListener; set => FocusChangeListener = value; }

        /// <summary>A tap: what a user's finger does on the device.</summary>
        public virtual bool PerformClick()
        {
            // A disabled view refuses the click here, while Android's PerformClick calls the
            // listener whatever Enabled is. Both the Click event and the listener run, and the
            // result is true if either is set.
            if (!Enabled) return false;
            Click?.Invoke(this, EventArgs.Empty);
            ClickListener?.OnClick(this);
            return Click != null || ClickListener != null;
        }
        public virtual bool PerformLongClick()
        {
            var handled = LongClickListener?.OnLongClick(this) ?? false;
            var args = new LongClickEventArgs(true);
            LongClick?.Invoke(this, args);
            return handled || args.Handled;
        }
        public bool DispatchKey(KeyEvent e)
        {
            // The listener is asked first, then KeyPress. When neither handles the key, OnKeyDown
            // and OnKeyUp are not called, unlike Android's dispatch.
            if (KeyListener?.OnKey(this, e.KeyCode, e) == true) return true;
            var args = new KeyEventArgs(true, e.KeyCode, e) { Handled = false };
            KeyPress?.Invoke(this, args);
            return args.Handled;
        }
        /// <summary>
        /// Focusable, Enabled and Visibility are not checked, and no other view loses focus, so
        /// several views can report IsFocused at once. Android moves focus away from the old view.
        /// </summary>
        public virtual bool RequestFocus() { IsFocused = true; FocusChange?.Invoke(this, new FocusChangeEventArgs(true)); FocusChangeListener?.OnFocusChange(this, true); return true; }
        public bool RequestFocus(FocusSearchDirection direction) => RequestFocus();
        public virtual void ClearFocus() { if (!IsFocused) return; IsFocused = false; FocusChange?.Invoke(this, new FocusChangeEventArgs(false)); FocusChangeListener?.OnFocusChange(this, false); }
        public virtual View FindFocus() => IsFocused ? this : null;
        public View FocusSearch(FocusSearchDirection direction) => null;
        public virtual View FindViewById(int id) => Id == id ? this : null;
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        public T FindViewWithTag<T>(Java.Lang.Object tag) where T : View => null;
        public bool Post(Action action) => Handler.Post(action);
        public bool Post(Java.Lang.IRunnable action) => Handler.Post(action);
        public bool PostDelayed(Action action, long delay) => Handler.PostDelayed(action, delay);
        public bool PostDelayed(Java.Lang.IRunnable action, long delay) => Handler.PostDelayed(action, delay);
        /// <summary>
        /// Nothing is removed, so an action already posted still runs, unlike Android, which takes
        /// it off the queue.
        /// </summary>
        public bool RemoveCallbacks(Java.Lang.IRunnable action) => true;
        public void PostInvalidate() { }
        public virtual void Invalidate() { }
        public virtual void RequestLayout() { }
        public void ForceLayout() { }
        /// <summary>
        /// Measure calls OnMeasure directly and Layout does nothing, so neither calls OnLayout or
        /// OnSizeChanged as Android's layout pass does.
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        protected void SetMeasuredDimension(int width, int height) { Width = width; Height = height; }
        public void Layout(int l, int t, int r, int b) { }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected virtual void OnDraw(Canvas canvas) { }
        protected virtual float BottomFadingEdgeStrength => 1f;
        protected virtual float TopFadingEdgeStrength => 1f;
        public bool VerticalFadingEdgeEnabled { get; set; }
        public int FadingEdgeLength { get; set; }
        public virtual void Draw(Canvas canvas) => OnDraw(canvas);
        protected virtual void OnAttachedToWindow() { ViewAttachedToWindow?.Invoke(this, EventArgs.Empty); }
        protected virtual void OnDetachedFromWindow() { ViewDetachedFromWindow?.Invoke(this, EventArgs.Empty); }
        protected virtual void OnFocusChanged(bool gainFocus, [Runtime.GeneratedEnum] FocusSearchDirection direction, Rect previouslyFocusedRect) { }
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        /// <summary>
        /// The Touch event's Handled flag is not read. A ViewGroup neither calls
        /// OnInterceptTouchEvent nor passes the event to its children, as Android does.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e) { var args = new TouchEventArgs(true, e); Touch?.Invoke(this, args); return (TouchListener?.OnTouch(this, e) ?? false) || OnTouchEvent(e); }
        public virtual bool OnKeyDown([Runtime.GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyUp([Runtime.GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyPreIme([Runtime.GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
        public virtual bool DispatchKeyEvent(KeyEvent e) => DispatchKey(e);
        protected virtual void OnVisibilityChanged(View changedView, [Runtime.GeneratedEnum] ViewStates visibility) { }
        public virtual InputMethods.IInputConnection OnCreateInputConnection(InputMethods.EditorInfo outAttrs) => null;
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public void SetPaddingRelative(int start, int top, int end, int bottom) => SetPadding(start, top, end, bottom);
        public virtual void SetBackgroundColor(Color color) { Background = new Graphics.Drawables.ColorDrawable(color); }
        public void SetBackgroundResource(int resId) { BackgroundResource = resId; }
        public int BackgroundResource { get; private set; }
        public void SetBackgroundDrawable(Graphics.Drawables.Drawable d) => Background = d;
        public void SetBackground(Graphics.Drawables.Drawable d) => Background = d;
        public void SetMinimumHeight(int h) => MinimumHeight = h;
        public void SetMinimumWidth(int w) => MinimumWidth = w;
        public void SetLayerType(LayerType type, Paint paint) { }
        public void SetWillNotDraw(bool willNotDraw) { }
        public void StartAnimation(Animations.Animation animation) { Animation = animation; animation?.Finish(); }
        public void ClearAnimation() => Animation = null;
        public ViewPropertyAnimator Animate() => new(this);
        public void GetLocationOnScreen(int[] location) { location[0] = 0; location[1] = 0; }
        public void GetLocationInWindow(int[] location) { location[0] = 0; location[1] = 0; }
        public bool GetGlobalVisibleRect(Rect r) { r.Set(0, 0, Width, Height); return true; }
        public bool GetLocalVisibleRect(Rect r) => GetGlobalVisibleRect(r);
        public void GetHitRect(Rect r) => r.Set(0, 0, Width, Height);
        public void GetDrawingRect(Rect r) => r.Set(0, 0, Width, Height);
        public bool PerformHapticFeedback(FeedbackConstants feedback) => true;
        public virtual void ScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
        public void ScrollBy(int x, int y) { ScrollX += x; ScrollY += y; }
        public bool CanScrollVertically(int direction) => false;
        public bool CanScrollHorizontally(int direction) => false;
        public void BringToFront() { }
        public void SetOnApplyWindowInsetsListener(IOnApplyWindowInsetsListener listener) { }
        public WindowInsets RootWindowInsets => new();
        public App.IBinder WindowToken => null;
        public void AnnounceForAccessibility(string text) { }
        public void SetAccessibilityDelegate(AccessibilityDelegate d) { }
        public virtual void SetEnabled(bool enabled) => Enabled = enabled;
        public void SetClipToOutline(bool clip) { }
        public bool ClipToOutline { get; set; }
        public ViewOutlineProvider OutlineProvider { get; set; }
        public void AddOnLayoutChangeListener(IOnLayoutChangeListener listener) { }
        public void RemoveOnLayoutChangeListener(IOnLayoutChangeListener listener) { }
        public void AddOnAttachStateChangeListener(IOnAttachStateChangeListener listener) { }
        public void SetFocusable(ViewFocusability focusable) { Focusable = focusable != ViewFocusability.NotFocusable; }
        public void SetOnScrollChangeListener(IOnScrollChangeListener listener) { }
        public static View Inflate(Context context, int resource, ViewGroup root) => new LayoutInflater(context).Inflate(resource, root);
        public static int GenerateViewId() => System.Threading.Interlocked.Increment(ref nextId);
        private static int nextId = 0x01000000;
        public interface IOnClickListener { void OnClick(View v); }
        public interface IOnLongClickListener { bool OnLongClick(View v); }
        public interface IOnKeyListener { bool OnKey(View v, [Runtime.GeneratedEnum] Keycode keyCode, KeyEvent e); }
        public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }
        public interface IOnFocusChangeListener { void OnFocusChange(View v, bool hasFocus); }
        public interface IOnLayoutChangeListener { void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom); }
        public interface IOnAttachStateChangeListener { void OnViewAttachedToWindow(View attachedView); void OnViewDetachedFromWindow(View detachedView); }
        public interface IOnApplyWindowInsetsListener { WindowInsets OnApplyWindowInsets(View v, WindowInsets insets); }
        public interface IOnScrollChangeListener { void OnScrollChange(View v, int scrollX, int scrollY, int oldScrollX, int oldScrollY); }
        public class AccessibilityDelegate : Java.Lang.Object { }
        public class LongClickEventArgs : EventArgs { public LongClickEventArgs(bool handled) { Handled = handled; } public bool Handled { get; set; } }
        public class KeyEventArgs : EventArgs { public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; } public bool Handled { get; set; } public Keycode KeyCode { get; } public KeyEvent Event { get; } }
        public class TouchEventArgs : EventArgs { public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; } public bool Handled { get; set; } public MotionEvent Event { get; } }
        public class FocusChangeEventArgs : EventArgs { public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; } public bool HasFocus { get; } }
        public class LayoutChangeEventArgs : EventArgs { }
        public static class MeasureSpec
        {
            /// <summary>
            /// The size is not masked, so a negative or oversized size spills into the mode bits,
            /// which Android masks. For example, (200, Exactly) gives 0x40000000 | 200, and GetSize
            /// then returns 200.
            /// </summary>
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => size | (int)mode;
            public static int GetSize(int spec) => spec & 0x3fffffff;
            public static MeasureSpecMode GetMode(int spec) => (MeasureSpecMode)(spec & unchecked((int)0xc0000000));
        }

        /// <summary>Reads the attributes of its layout element that the stand-in keeps.</summary>
        internal virtual void Apply(XElement e)
        {
            var res = App.Platform.Resources;
            var id = MenuInflater.Attr(e, "id");
            if (id != null) Id = res.IdOf(id);
            Visibility = MenuInflater.Attr(e, "visibility") switch { "gone" => ViewStates.Gone, "invisible" => ViewStates.Invisible, _ => ViewStates.Visible };
            if (MenuInflater.Attr(e, "enabled") == "false") Enabled = false;
            // Every inflated view gets match-parent width and wrap-content height, whatever its
            // layout_width and layout_height say, while Android reads them.
            LayoutParameters = new ViewGroup.MarginLayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        }
    }
    public enum MeasureSpecMode { Unspecified = 0, Exactly = 0x40000000, AtMost = unchecked((int)0x80000000) }
    public enum LayerType { None = 0, Software = 1, Hardware = 2 }
    public enum FeedbackConstants { LongPress = 0, VirtualKey = 1, KeyboardTap = 3, ContextClick = 6, Confirm = 16, Reject = 17 }
    public enum ViewFocusability { NotFocusable = 0, Focusable = 1, FocusableAuto = 16 }
    public class ViewOutlineProvider : Java.Lang.Object { public static ViewOutlineProvider Background => new(); public virtual void GetOutline(View view, Outline outline) { } }
    public class WindowInsets : Java.Lang.Object { public int SystemWindowInsetTop => 0; public int SystemWindowInsetBottom => 0; }
    public class ViewTreeObserver : Java.Lang.Object
    {
        public event EventHandler GlobalLayout;
        public event EventHandler<PreDrawEventArgs> PreDraw;
        public bool IsAlive => true;
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) { }
        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener) { }
        public void AddOnPreDrawListener(IOnPreDrawListener listener) { }
        public void RemoveOnPreDrawListener(IOnPreDrawListener listener) { }
        public interface IOnGlobalLayoutListener { void OnGlobalLayout(); }
        public interface IOnPreDrawListener { bool OnPreDraw(); }
        public class PreDrawEventArgs : EventArgs { public bool Handled { get; set; } }
    }
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        private readonly View view;
        // As on a device, the animation starts by itself on the next turn of the looper; here it ends at once.
        internal ViewPropertyAnimator(View view) { this.view = view; new Handler(Looper.MainLooper).Post(Start); }
        public ViewPropertyAnimator Alpha(float value) { view.Alpha = value; return this; }
        public ViewPropertyAnimator TranslationX(float value) { view.TranslationX = value; return this; }
        public ViewPropertyAnimator TranslationY(float value) { view.TranslationY = value; return this; }
        public ViewPropertyAnimator Rotation(float value) { view.Rotation = value; return this; }
        public ViewPropertyAnimator ScaleX(float value) { view.ScaleX = value; return this; }
        public ViewPropertyAnimator ScaleY(float value) { view.ScaleY = value; return this; }
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public ViewPropertyAnimator SetStartDelay(long delay) => this;
        public ViewPropertyAnimator SetInterpolator(Animations.IInterpolator interpolator) => this;
        public ViewPropertyAnimator SetListener(Animation.Animator.IAnimatorListener listener) { end = listener; return this; }
        public ViewPropertyAnimator WithEndAction(Action action) { endAction = action; return this; }
        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable action) => WithEndAction(action.Run);
        /// <summary>
        /// The action runs as soon as it is set, where Android waits for the start. The property
        /// calls above set their end values at once instead of animating.
        /// </summary>
        public ViewPropertyAnimator WithStartAction(Action action) { action(); return this; }
        private Animation.Animator.IAnimatorListener end;
        private Action endAction;
        private bool done;
        public void Start() { if (done) return; done = true; end?.OnAnimationEnd(null); endAction?.Invoke(); }
        public void Cancel() => done = true;
    }

    public partial class ViewGroup : View
    {
        private readonly List<View> children = new();
        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected ViewGroup(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public int IndexOfChild(View child) => children.IndexOf(child);
        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            // A child that already has a parent is moved here, and an index past the end appends
            // it. Android throws IllegalStateException and IndexOutOfBoundsException instead.
            child.Parent?.RemoveView(child);
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            child.Parent = this;
            ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs(child, this));
        }
        public virtual void AddView(View child, LayoutParams lp) { child.LayoutParameters = lp; AddView(child); }
        public virtual void AddView(View child, int index, LayoutParams lp) { child.LayoutParameters = lp; AddView(child, index); }
        public virtual void AddView(View child, int width, int height) => AddView(child, new LayoutParams(width, height));
        public virtual void RemoveView(View child) { if (children.Remove(child)) { child.Parent = null; ChildViewRemoved?.Invoke(this, new ChildViewRemovedEventArgs(child, this)); } }
        public virtual void RemoveViewAt(int index) => RemoveView(children[index]);
        public virtual void RemoveAllViews() { foreach (var c in children.ToList()) RemoveView(c); }
        public void RemoveAllViewsInLayout() => RemoveAllViews();
        public void RemoveViews(int start, int count) { foreach (var c in children.Skip(start).Take(count).ToList()) RemoveView(c); }
        public bool ClipChildren { get; set; } = true;
        public bool ClipToPadding { get; set; } = true;
        public DescendantFocusability DescendantFocusability { get; set; }
        public Animation.LayoutTransition LayoutTransition { get; set; }
        public void SetClipChildren(bool clip) => ClipChildren = clip;
        public void SetClipToPadding(bool clip) => ClipToPadding = clip;
        public void SetLayoutTransition(Animation.LayoutTransition t) => LayoutTransition = t;
        public IEnumerable<View> Children => children;
        public override View FindViewById(int id)
        {
            if (Id == id) return this;
            foreach (var c in children) { var v = c.FindViewById(id); if (v != null) return v; }
            return null;
        }
        public override View FindFocus() => IsFocused ? this : children.Select(c => c.FindFocus()).FirstOrDefault(v => v != null);
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;
        public virtual void RequestChildFocus(View child, View focused) { }
        public void RequestDisallowInterceptTouchEvent(bool disallow) { }
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, FillParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
            public int Width { get; set; }
            public int Height { get; set; }
        }
        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; } public int TopMargin { get; set; } public int RightMargin { get; set; } public int BottomMargin { get; set; }
            public int MarginStart { get; set; } public int MarginEnd { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }
    public enum DescendantFocusability { BeforeDescendants = 0x20000, AfterDescendants = 0x40000, BlockDescendants = 0x60000 }

    public partial class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
        public int UnicodeChar { get; init; }
        /// <summary>
        /// Repeat count, meta state, device, scan code and event time are fixed at zero or null,
        /// and Shift and Ctrl always read as released, unlike Android.
        /// </summary>
        public int RepeatCount => 0;
        public MetaKeyStates MetaState => 0;
        public int DeviceId => 0;
        public int ScanCode => 0;
        public InputDevice Device => null;
        public string Characters { get; init; }
        public long EventTime => 0;
        public int GetUnicodeChar(MetaKeyStates meta) => UnicodeChar;
        public bool IsShiftPressed => false;
        public bool IsCtrlPressed => false;
        public static int KeyCodeFromString(string s) => 0;
    }
    public class InputDevice : Java.Lang.Object { public string Name => "stand-in"; }
    public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }
    [Flags] public enum MetaKeyStates { None = 0, ShiftOn = 1, AltOn = 2, CtrlOn = 0x1000 }
    public enum Keycode
    {
        Unknown = 0, V = 50, Back = 4, Num0 = 7, Num1 = 8, Num2 = 9, Num3 = 10, Num4 = 11, Num5 = 12, Num6 = 13, Num7 = 14, Num8 = 15, Num9 = 16,
        DpadUp = 19, DpadDown = 20, DpadLeft = 21, DpadRight = 22, DpadCenter = 23, VolumeUp = 24, VolumeDown = 25, Camera = 27,
        A = 29, Tab = 61, Space = 62, Enter = 66, Del = 67, Semicolon = 74, Menu = 82, Search = 84, Escape = 111, ForwardDel = 112,
        NumpadEnter = 160, F1 = 131, F2 = 132, F3 = 133, F4 = 134, F5 = 135, F6 = 136, F7 = 137, F8 = 138, F9 = 139, F10 = 140, F11 = 141, F12 = 142,
        ButtonL1 = 102, ButtonR1 = 103, Unknown2 = 285, Unknown3 = 286, Unknown4 = 287
    }
    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action, float x, float y) { Action = action; RawX = x; RawY = y; }
        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => Action;
        public float RawX { get; } public float RawY { get; }
        public float GetX() => RawX; public float GetY() => RawY;
        public float GetX(int pointer) => RawX; public float GetY(int pointer) => RawY;
        public int PointerCount => 1;
        public long EventTime => 0;
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState) => new(action, x, y);
        public void Recycle() { }
    }
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Mask = 255 }

    public class Window : Java.Lang.Object
    {
        internal Window(Context context) { Context = context; }
        public Context Context { get; }
        /// <summary>
        /// Without an activity content view, each call gives a new empty group, so CurrentFocus
        /// finds nothing. Android keeps one decor view per window.
        /// </summary>
        public View DecorView => (Context as App.Activity)?.ContentView ?? new FrameLayoutHolder(Context);
        public WindowManagerLayoutParams Attributes { get; set; } = new();
        public SoftInput SoftInputMode { get; private set; }
        public WindowManagerFlags Flags { get; private set; }
        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | flags;
        public void SetStatusBarColor(Color color) { }
        public void SetNavigationBarColor(Color color) { }
        public void SetBackgroundDrawable(Graphics.Drawables.Drawable d) { }
        public void SetLayout(int width, int height) { }
        public void SetGravity(GravityFlags gravity) { }
        public void SetDecorFitsSystemWindows(bool fits) { }
        public IWindowInsetsController InsetsController => null;
        public View CurrentFocus => DecorView.FindFocus();
        private sealed class FrameLayoutHolder(Context c) : ViewGroup(c);
    }
    public interface IWindowInsetsController { void Hide(int types); void Show(int types); }
    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(-1, -1) { }
        public float ScreenBrightness { get; set; }
        public SoftInput SoftInputMode { get; set; }
        public GravityFlags Gravity { get; set; }
        public WindowManagerFlags Flags { get; set; }
        public LayoutInDisplayCutoutMode LayoutInDisplayCutoutMode { get; set; }
    }
    public enum LayoutInDisplayCutoutMode { Default = 0, ShortEdges = 1, Never = 2 }
    public interface IWindowManager { Display DefaultDisplay { get; } }
    /// <summary>
    /// GetMetrics leaves the metrics untouched, the size is a fixed 1080 by 1920 and rotation is
    /// always 0, while Android reports the real display.
    /// </summary>
    public class Display : Java.Lang.Object { public void GetMetrics(DisplayMetrics metrics) { } public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0; public void GetSize(Point size) { size.X = 1080; size.Y = 1920; } }
    public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }
    public partial class ActionMode : Java.Lang.Object { public void Finish() { } }
    public class HapticFeedbackConstants { public const int VirtualKey = 1, LongPress = 0, KeyboardTap = 3; }
    public partial class ViewConfiguration : Java.Lang.Object { public static ViewConfiguration Get(Context context) => new(); public int ScaledTouchSlop => 8; public static int LongPressTimeout => 500; public static int TapTimeout => 100; }
}
