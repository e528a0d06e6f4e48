// Stand-in for the Material Components library: its buttons, cards, chips, text fields, bottom sheets,
// navigation drawer, tabs and snack bars as plain views that keep their state.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.Button
{
    public class MaterialButton : AndroidX.AppCompat.Widget.AppCompatButton
    {
        /// <summary>
        /// The three-argument constructor drops defStyleAttr, so a default style given there is not
        /// applied, unlike the library.
        /// </summary>
        public MaterialButton(Context context) : base(context) { } public MaterialButton(Context context, IAttributeSet attrs) : base(context, attrs) { } public MaterialButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public ColorStateList IconTint { get; set; } public ColorStateList StrokeColor { get; set; } public ColorStateList RippleColor { get; set; }
        public global::Android.Graphics.Drawables.Drawable Icon { get; set; } public int IconGravity { get; set; } public int IconPadding { get; set; } public int IconSize { get; set; }
        public int StrokeWidth { get; set; } public int CornerRadius { get; set; } public bool Checkable { get; set; } public bool Checked { get; set; }
        public void SetIconResource(int id) => Icon = new global::Android.Graphics.Drawables.ResourceDrawable(id);
        public void SetIconTintResource(int id) { }
        public const int IconGravityStart = 1, IconGravityTextStart = 2, IconGravityEnd = 3, IconGravityTop = 16;
    }
    /// <summary>
    /// Check only records the id here; no child button becomes checked and no listener hears of it,
    /// unlike the library.
    /// </summary>
    public class MaterialButtonToggleGroup : LinearLayout { public MaterialButtonToggleGroup(Context context) : base(context) { } public MaterialButtonToggleGroup(Context context, IAttributeSet attrs) : base(context, attrs) { } public int CheckedButtonId { get; set; } public void Check(int id) => CheckedButtonId = id; }
}
namespace Google.Android.Material.Card
{
    public class MaterialCardView : AndroidX.CardView.Widget.CardView
    {
        public MaterialCardView(Context context) : base(context) { } public MaterialCardView(Context context, IAttributeSet attrs) : base(context, attrs) { } public MaterialCardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public ColorStateList StrokeColorStateList { get; set; } public int StrokeColor { get; set; } public int StrokeWidth { get; set; } public bool Checkable { get; set; } public bool Checked { get; set; }
        public ColorStateList RippleColor { get; set; }
        public void SetStrokeColor(ColorStateList c) => StrokeColorStateList = c;
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) { }
        public interface IOnCheckedChangeListener { void OnCheckedChanged(MaterialCardView card, bool isChecked); }
    }
}
namespace Google.Android.Material.Chip
{
    public class Chip : global::Android.Widget.CheckBox
    {
        public Chip(Context context) : base(context) { } public Chip(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ColorStateList ChipBackgroundColor { get; set; } public ColorStateList ChipStrokeColor { get; set; } public float ChipStrokeWidth { get; set; } public ColorStateList ChipIconTint { get; set; }
        public global::Android.Graphics.Drawables.Drawable ChipIcon { get; set; } public bool ChipIconVisible { get; set; } public bool CloseIconVisible { get; set; } public bool Checkable { get; set; }
        public void SetChipIconResource(int id) { } public void SetChipBackgroundColorResource(int id) { } public void SetTextAppearanceResource(int id) { }
        public event EventHandler CloseIconClick;
    }
    /// <summary>
    /// SingleSelection is only stored here: other chips are not unchecked when one is checked,
    /// unlike the library.
    /// </summary>
    public class ChipGroup : ViewGroup { public ChipGroup(Context context) : base(context) { } public ChipGroup(Context context, IAttributeSet attrs) : base(context, attrs) { } public bool SingleSelection { get; set; } }
}
namespace Google.Android.Material.TextField
{
    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context) { } public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { } public TextInputLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public EditText EditText => FindEdit(this);
        private static EditText FindEdit(ViewGroup g) { foreach (var c in g.Children) { if (c is EditText e) return e; if (c is ViewGroup cg && FindEdit(cg) is { } f) return f; } return null; }
        /// <summary>
        /// Setting Error here leaves ErrorEnabled false, whereas the library turns it on when a
        /// non-empty error is set.
        /// </summary>
        public string Error { get; set; } public bool ErrorEnabled { get; set; } public string Hint { get; set; } public bool HintEnabled { get; set; } = true; public string HelperText { get; set; } public bool HelperTextEnabled { get; set; }
        public Java.Lang.ICharSequence ErrorFormatted { get => Error == null ? null : new Java.Lang.String(Error); set => Error = value?.ToString(); }
        public Java.Lang.ICharSequence HintFormatted { get => new Java.Lang.String(Hint); set => Hint = value?.ToString(); }
        public int EndIconMode { get; set; } public bool PasswordVisibilityToggleEnabled { get; set; } public bool CounterEnabled { get; set; } public int CounterMaxLength { get; set; }
        public int BoxStrokeColor { get; set; } public ColorStateList BoxStrokeColorStateList { get; set; } public ColorStateList DefaultHintTextColor { get; set; } public ColorStateList HintTextColor { get; set; } public ColorStateList EndIconTintList { get; set; } public ColorStateList StartIconTintList { get; set; }
        public int BoxBackgroundColor { get; set; } public int BoxBackgroundMode { get; set; }
        public global::Android.Graphics.Drawables.Drawable EndIconDrawable { get; set; } public global::Android.Graphics.Drawables.Drawable StartIconDrawable { get; set; }
        public void SetEndIconOnClickListener(View.IOnClickListener l) { } public void SetStartIconOnClickListener(View.IOnClickListener l) { }
        public void SetBoxStrokeColorStateList(ColorStateList c) => BoxStrokeColorStateList = c;
        public void SetErrorTextColor(ColorStateList c) { } public void SetHelperTextColor(ColorStateList c) { } public void SetHintTextAppearance(int id) { }
        public event EventHandler EndIconClick;
        public const int EndIconNone = 0, EndIconPasswordToggle = 1, EndIconClearText = 2, EndIconCustom = -1, EndIconDropdownMenu = 3, BoxBackgroundOutline = 2, BoxBackgroundFilled = 1;
    }
    public class TextInputEditText : AndroidX.AppCompat.Widget.AppCompatEditText { public TextInputEditText(Context context) : base(context) { } public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs) { } public TextInputEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { } }
}
namespace Google.Android.Material.BottomSheet
{
    public class BottomSheetDialogFragment : AndroidX.AppCompat.App.AppCompatDialogFragment { }
    /// <summary>
    /// Behavior here is a fresh instance bound to no view, so its View is null and callbacks get a
    /// null sheet; the library's is the dialog's own sheet behavior.
    /// </summary>
    public class BottomSheetDialog : global::Android.App.Dialog { public BottomSheetDialog(Context c) : base(c) { } public BottomSheetDialog(Context c, int theme) : base(c) { } public BottomSheetBehavior Behavior { get; } = new(); }
    public class BottomSheetBehavior : Java.Lang.Object
    {
        public const int StateExpanded = 3, StateCollapsed = 4, StateHidden = 5, StateDragging = 1, StateSettling = 2, StateHalfExpanded = 6, PeekHeightAuto = -1;
        private int state = StateCollapsed;
        private readonly List<BottomSheetCallback> callbacks = new();
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<View, BottomSheetBehavior> behaviors = new();
        /// <summary>
        /// Any view gets a behavior here, one per view; the library throws unless the view has a
        /// BottomSheetBehavior inside a CoordinatorLayout.
        /// </summary>
        public static BottomSheetBehavior From(View view) => behaviors.GetValue(view, _ => new BottomSheetBehavior { View = view });
        public View View { get; private set; }
        /// <summary>
        /// Each set here calls every callback at once, even for an unchanged state, with no OnSlide
        /// or settling; the library ignores an unchanged state, rejects StateDragging and
        /// StateSettling, and reports only once the sheet settles.
        /// </summary>
        public int State { get => state; set { state = value; foreach (var c in callbacks.ToArray()) c.OnStateChanged(View, value); } }
        public int PeekHeight { get; set; } public bool Hideable { get; set; } public bool SkipCollapsed { get; set; } public bool Draggable { get; set; } = true; public bool FitToContents { get; set; } public float HalfExpandedRatio { get; set; }
        public void SetPeekHeight(int h, bool animate) => PeekHeight = h;
        public void AddBottomSheetCallback(BottomSheetCallback c) => callbacks.Add(c);
        public void RemoveBottomSheetCallback(BottomSheetCallback c) => callbacks.Remove(c);
        public void SetBottomSheetCallback(BottomSheetCallback c) { callbacks.Clear(); callbacks.Add(c); }
        public abstract class BottomSheetCallback : Java.Lang.Object { public abstract void OnSlide(View bottomSheet, float slideOffset); public abstract void OnStateChanged(View bottomSheet, int newState); }
    }
}
namespace Google.Android.Material.Navigation
{
    public class NavigationView : FrameLayout
    {
        public NavigationView(Context context) : base(context) { }
        /// <summary>The layout's app:headerLayout and app:menu are inflated as on a device.</summary>
        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var header = attrs?.GetAttributeResourceValue(null, "headerLayout", 0) ?? 0;
            if (header != 0) InflateHeaderView(header);
            var menuRes = attrs?.GetAttributeResourceValue(null, "menu", 0) ?? 0;
            if (menuRes != 0) InflateMenu(menuRes);
        }
        public IMenu Menu => menu ??= new global::Android.Views.Menu(Context);
        private global::Android.Views.Menu menu;
        private readonly List<View> headers = new();
        public int HeaderCount => headers.Count;
        public View GetHeaderView(int index) => headers[index];
        public View InflateHeaderView(int res) { var v = new LayoutInflater(Context).Inflate(res, null); headers.Add(v); return v; }
        public void AddHeaderView(View v) => headers.Add(v);
        public void InflateMenu(int res) => new MenuInflater(Context).Inflate(res, Menu);
        public void SetCheckedItem(int id) => CheckedItem = Menu.FindItem(id);
        public void SetCheckedItem(IMenuItem item) => CheckedItem = item;
        public IMenuItem CheckedItem { get; private set; }
        public ColorStateList ItemIconTintList { get; set; } public ColorStateList ItemTextColor { get; set; } public global::Android.Graphics.Drawables.Drawable ItemBackground { get; set; }
        private IOnNavigationItemSelectedListener listener;
        public void SetNavigationItemSelectedListener(IOnNavigationItemSelectedListener l) => listener = l;
        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;
        /// <summary>A tap on one of the drawer's items.</summary>
        public bool Select(int id)
        {
            var item = Menu.FindItem(id);
            var args = new NavigationItemSelectedEventArgs(false, item);
            NavigationItemSelected?.Invoke(this, args);
            // A tap is simulated here: NavigationItemSelected fires before the listener, and
            // either can mark it handled; CheckedItem is left as it was, whereas the library
            // checks a checkable item when the selection is handled.
            return (listener?.OnNavigationItemSelected(item) ?? false) || args.Handled;
        }
        internal override void Apply(System.Xml.Linq.XElement e)
        {
            base.Apply(e);
            var header = MenuInflater.Attr(e, "headerLayout"); if (header != null) InflateHeaderView(global::Android.App.Platform.Resources.IdOf(header));
            var menuRef = MenuInflater.Attr(e, "menu"); if (menuRef != null) InflateMenu(global::Android.App.Platform.Resources.IdOf(menuRef));
        }
        public interface IOnNavigationItemSelectedListener { bool OnNavigationItemSelected(IMenuItem menuItem); }
        public class NavigationItemSelectedEventArgs : EventArgs { public NavigationItemSelectedEventArgs(bool handled, IMenuItem item) { Handled = handled; MenuItem = item; } public bool Handled { get; set; } public IMenuItem MenuItem { get; } }
    }
    public class NavigationBarView : FrameLayout { public NavigationBarView(Context c) : base(c) { } }
}
namespace Google.Android.Material.Tabs
{
    public class TabLayout : HorizontalScrollView
    {
        public TabLayout(Context context) : base(context) { } public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        private readonly List<Tab> tabs = new();
        public int TabCount => tabs.Count;
        public Tab GetTabAt(int i) => i >= 0 && i < tabs.Count ? tabs[i] : null;
        public Tab NewTab() => new() { Parent = this };
        /// <summary>
        /// Adding a tab here never selects it, whereas the library selects the first tab added to
        /// an empty layout.
        /// </summary>
        public void AddTab(Tab t) { t.Position = tabs.Count; tabs.Add(t); }
        public void RemoveAllTabs() => tabs.Clear();
        /// <summary>
        /// Starts at 0 here and keeps its value after RemoveAllTabs; the library reports -1 while
        /// no tab is selected.
        /// </summary>
        public int SelectedTabPosition { get; private set; }
        public void SetupWithViewPager(AndroidX.ViewPager.Widget.ViewPager pager) { }
        public void SetTabTextColors(int normal, int selected) { } public void SetSelectedTabIndicatorColor(int c) { }
        public int TabMode { get; set; } public int TabGravity { get; set; }
        public void AddOnTabSelectedListener(IOnTabSelectedListener l) => listeners.Add(l);
        private readonly List<IOnTabSelectedListener> listeners = new();
        public event EventHandler<TabSelectedEventArgs> TabSelected;
        /// <summary>
        /// Fires TabSelected and OnTabSelected here even for the tab already selected, and never
        /// calls OnTabUnselected or OnTabReselected, unlike the library.
        /// </summary>
        public void SelectTab(Tab t) { SelectedTabPosition = t.Position; TabSelected?.Invoke(this, new TabSelectedEventArgs(t)); foreach (var l in listeners.ToArray()) l.OnTabSelected(t); }
        public class Tab : Java.Lang.Object
        {
            internal TabLayout Parent;
            public int Position { get; internal set; }
            public string Text { get; set; } public Java.Lang.Object Tag { get; set; } public View CustomView { get; set; } public global::Android.Graphics.Drawables.Drawable Icon { get; set; }
            public Tab SetText(string t) { Text = t; return this; } public Tab SetIcon(int id) => this; public Tab SetCustomView(View v) { CustomView = v; return this; } public Tab SetTag(Java.Lang.Object t) { Tag = t; return this; }
            public void Select() => Parent?.SelectTab(this);
            public bool IsSelected => Parent?.SelectedTabPosition == Position;
        }
        public interface IOnTabSelectedListener { void OnTabReselected(Tab tab); void OnTabSelected(Tab tab); void OnTabUnselected(Tab tab); }
        public class TabSelectedEventArgs : EventArgs { public TabSelectedEventArgs(Tab t) { Tab = t; } public Tab Tab { get; } }
    }
}
namespace Google.Android.Material.Snackbar
{
    public class Snackbar : Java.Lang.Object
    {
        /// <summary>
        /// Collects the text of each shown snackbar; duration, actions and colours are ignored
        /// here, so an action never runs.
        /// </summary>
        public static readonly List<string> Shown = new();
        private readonly string text;
        private Snackbar(string text) { this.text = text; }
        public const int LengthShort = -1, LengthLong = 0, LengthIndefinite = -2;
        public static Snackbar Make(View view, string text, int duration) => new(text);
        public static Snackbar Make(View view, int resId, int duration) => new(view.Context.GetString(resId));
        public Snackbar SetAction(string text, Action<View> action) => this;
        public Snackbar SetAction(string text, View.IOnClickListener l) => this;
        public Snackbar SetActionTextColor(Color c) => this;
        public Snackbar SetTextColor(Color c) => this;
        public Snackbar SetBackgroundTint(int c) => this;
        public View View => new FrameLayout(global::Android.App.Platform.Application);
        public void Show() { lock (Shown) Shown.Add(text); }
        public void Dismiss() { }
    }
}
namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { } public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void Show() => Visibility = ViewStates.Visible; public void Hide() => Visibility = ViewStates.Gone;
        public bool IsOrWillBeShown => Visibility == ViewStates.Visible;
        public ColorStateList RippleColor { get; set; } public int Size { get; set; } public int CustomSize { get; set; }
    }
    public class ExtendedFloatingActionButton : Google.Android.Material.Button.MaterialButton { public ExtendedFloatingActionButton(Context c) : base(c) { } public ExtendedFloatingActionButton(Context c, IAttributeSet a) : base(c, a) { } public void Extend() { } public void Shrink() { } }
}
namespace Google.Android.Material.ProgressIndicator
{
    public class BaseProgressIndicator : ProgressBar { public BaseProgressIndicator(Context c) : base(c) { } public BaseProgressIndicator(Context c, IAttributeSet a) : base(c, a) { } public void Show() => Visibility = ViewStates.Visible; public void Hide() => Visibility = ViewStates.Gone; public int[] IndicatorColor { get; set; } public int TrackColor { get; set; } public void SetIndicatorColor(params int[] c) => IndicatorColor = c; }
    public class LinearProgressIndicator : BaseProgressIndicator { public LinearProgressIndicator(Context c) : base(c) { } public LinearProgressIndicator(Context c, IAttributeSet a) : base(c, a) { } }
    public class CircularProgressIndicator : BaseProgressIndicator { public CircularProgressIndicator(Context c) : base(c) { } public CircularProgressIndicator(Context c, IAttributeSet a) : base(c, a) { } }
}
namespace Google.Android.Material.Dialog
{
    public class MaterialAlertDialogBuilder : AndroidX.AppCompat.App.AlertDialog.Builder { public MaterialAlertDialogBuilder(Context c) : base(c) { } public MaterialAlertDialogBuilder(Context c, int theme) : base(c) { } }
}
namespace Google.Android.Material.RadioButton
{
    public class MaterialRadioButton : global::Android.Widget.RadioButton { public MaterialRadioButton(Context context) : base(context) { } public MaterialRadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { } public bool UseMaterialThemeColors { get; set; } }
}
namespace Google.Android.Material.CheckBox
{
    public class MaterialCheckBox : global::Android.Widget.CheckBox { public MaterialCheckBox(Context context) : base(context) { } public MaterialCheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { } }
}
