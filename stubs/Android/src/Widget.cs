// Stand-in for Android.Widget: text views keep their text and raise their change events, buttons are
// clicked with PerformClick, compound buttons keep their checked state, list views ask their adapter.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public partial class TextView : View
    {
        private string text = "";
        private readonly List<ITextWatcher> watchers = new();
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected TextView(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual string Text
        {
            get => text;
            set
            {
                var before = text; var now = value ?? "";
                // Setting text equal to the current text returns here without calling any watcher
                // or event, unlike Android, which notifies text watchers on every setText call.
                if (before == now) return;
                foreach (var w in watchers.ToList()) w.BeforeTextChanged(new Java.Lang.String(before), 0, before.Length, now.Length);
                BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(before), 0, before.Length, now.Length));
                text = now;
                TextFormatted = new SpannableString(now);
                foreach (var w in watchers.ToList()) w.OnTextChanged(new Java.Lang.String(now), 0, before.Length, now.Length);
                TextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(now), 0, before.Length, now.Length));
                var editable = new Editable(now);
                foreach (var w in watchers.ToList()) w.AfterTextChanged(editable);
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
            }
        }
        public Java.Lang.ICharSequence TextFormatted { get; set; } = new SpannableString("");
        public IEditable EditableText => new Editable(text);
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;
        public void SetText(string value, BufferType type) => Text = value;
        public void SetText(int resId) => Text = Context.GetString(resId);
        public void SetText(Java.Lang.ICharSequence value, BufferType type) => Text = value?.ToString();
        public void SetText(char[] value, int start, int len) => Text = new string(value, start, len);
        public void Append(string value) => Text += value;
        public string Hint { get; set; }
        public void SetHint(int resId) => Hint = Context.GetString(resId);
        public Java.Lang.ICharSequence HintFormatted { get => new Java.Lang.String(Hint); set => Hint = value?.ToString(); }
        public float TextSize { get; set; } = 14;
        /// <summary>
        /// The unit is ignored and the size is stored as given, unlike Android, which converts it
        /// to pixels so TextSize reads back in pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        public Color CurrentTextColor { get; private set; } = Color.Black;
        public ColorStateList TextColors => ColorStateList.ValueOf(CurrentTextColor);
        public void SetTextColor(Color color) => CurrentTextColor = color;
        public void SetTextColor(ColorStateList colors) => CurrentTextColor = new Color(colors?.DefaultColor ?? 0);
        /// <summary>
        /// Hint, link and highlight colours are accepted and dropped by these empty bodies, unlike
        /// Android, which applies them.
        /// </summary>
        public void SetHintTextColor(Color color) { }
        public void SetHintTextColor(ColorStateList colors) { }
        public void SetLinkTextColor(Color color) { }
        public void SetHighlightColor(Color color) { }
        public Typeface Typeface { get; set; }
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;
        public void SetTypeface(Typeface tf) => Typeface = tf;
        public void SetTextAppearance(int resId) { }
        public void SetTextAppearance(Context context, int resId) { }
        public GravityFlags Gravity { get; set; }
        public InputTypes InputType { get; set; }
        public ImeAction ImeOptions { get; set; }
        public void SetImeActionLabel(string label, ImeAction action) { }
        public int MaxLines { get; set; } = int.MaxValue;
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public void SetMinLines(int minLines) { }
        public void SetLines(int lines) { }
        public void SetSingleLine(bool singleLine) { }
        public void SetSingleLine() { }
        public void SetMaxWidth(int width) { MaxWidth = width; }
        public int MaxWidth { get; set; }
        public void SetMaxHeight(int height) { }
        /// <summary>
        /// Counts only newline characters plus one, unlike Android, whose line count includes lines
        /// made by wrapping.
        /// </summary>
        public int LineCount => text.Count(c => c == '\n') + 1;
        public int LineHeight => (int)(TextSize * 1.2);
        public Text.Layout Layout => new();
        public TextUtils.TruncateAt Ellipsize { get; set; }
        public int PaintFlags { get; set; }
        public TextPaint Paint { get; } = new();
        public bool Editable { get; set; }
        public bool LinksClickable { get; set; }
        public Text.Method.IMovementMethod MovementMethod { get; set; }
        public Text.Method.ITransformationMethod TransformationMethod { get; set; }
        public bool SelectAllOnFocus { get; set; }
        public void SetSelectAllOnFocus(bool selectAllOnFocus) => SelectAllOnFocus = selectAllOnFocus;
        public Text.Util.MatchOptions AutoLinkMask { get; set; }
        public bool ShowSoftInputOnFocus { get; set; } = true;
        public void SetShowSoftInputOnFocus(bool show) => ShowSoftInputOnFocus = show;
        public void SetHorizontallyScrolling(bool whether) { }
        public void SetCursorVisible(bool visible) { }
        public void SetRawInputType(InputTypes type) => InputType = type;
        public void SetAutoSizeTextTypeWithDefaults(AutoSizeTextType type) { }
        public void SetAutoSizeTextTypeUniformWithConfiguration(int min, int max, int step, ComplexUnitType unit) { }
        public void SetLineSpacing(float add, float mult) { }
        public void SetAllCaps(bool allCaps) { }
        public void SetTextIsSelectable(bool selectable) { }
        public void SetFilters(IInputFilter[] filters) => Filters = filters;
        public IInputFilter[] Filters { get; private set; } = Array.Empty<IInputFilter>();
        public void SetOnEditorActionListener(IOnEditorActionListener listener) => EditorActionListener = listener;
        public IOnEditorActionListener EditorActionListener { get; private set; }
        public void AddTextChangedListener(ITextWatcher watcher) => watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => watchers.Remove(watcher);
        public Drawable[] GetCompoundDrawables() => compound;
        public Drawable[] GetCompoundDrawablesRelative() => compound;
        private Drawable[] compound = new Drawable[4];
        public void SetCompoundDrawables(Drawable l, Drawable t, Drawable r, Drawable b) => compound = new[] { l, t, r, b };
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable l, Drawable t, Drawable r, Drawable b) => SetCompoundDrawables(l, t, r, b);
        public void SetCompoundDrawablesWithIntrinsicBounds(int l, int t, int r, int b) { }
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable s, Drawable t, Drawable e, Drawable b) => SetCompoundDrawables(s, t, e, b);
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(int s, int t, int e, int b) { }
        public int CompoundDrawablePadding { get; set; }
        public ColorStateList CompoundDrawableTintList { get; set; }
        /// <summary>
        /// Both selection ends are fixed at the end of the text, unlike Android, which reports the
        /// actual cursor and selection.
        /// </summary>
        public int SelectionStart => text.Length;
        public int SelectionEnd => text.Length;
        /// <summary>
        /// Always gives 0, unlike Android, which maps the coordinates to a character offset.
        /// </summary>
        public int GetOffsetForPosition(float x, float y) => 0;
        /// <summary>The IME action key: what pressing "done" or "next" on the keyboard does.</summary>
        public bool OnEditorAction(ImeAction action)
        {
            var handled = EditorActionListener?.OnEditorAction(this, action, null) ?? false;
            var args = new EditorActionEventArgs(handled, action, null);
            EditorAction?.Invoke(this, args);
            return handled || args.Handled;
        }
        internal override void Apply(XElement e)
        {
            base.Apply(e);
            var res = App.Platform.Resources;
            var t = MenuInflater.Attr(e, "text");
            if (t != null) text = res.Text(t);
            var h = MenuInflater.Attr(e, "hint");
            if (h != null) Hint = res.Text(h);
        }
        public interface IOnEditorActionListener { bool OnEditorAction(TextView v, [Runtime.GeneratedEnum] ImeAction actionId, KeyEvent e); }
        public class EditorActionEventArgs : EventArgs { public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; } public bool Handled { get; set; } public ImeAction ActionId { get; } public KeyEvent Event { get; } }
        public enum BufferType { Normal, Spannable, Editable }
    }
    public enum AutoSizeTextType { None = 0, Uniform = 1 }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        /// <summary>
        /// Selection calls do nothing here, so SelectionStart and SelectionEnd stay at the text
        /// length, unlike Android, which moves the cursor.
        /// </summary>
        public void SetSelection(int index) { }
        public void SetSelection(int start, int stop) { }
        public void SelectAll() { }
        public void ExtendSelection(int index) { }
    }
    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public IListAdapter Adapter { get; set; }
        public void SetAdapter<T>(T adapter) where T : IListAdapter => Adapter = adapter;
        public int Threshold { get; set; }
        public void ShowDropDown() { }
        public void DismissDropDown() { }
        public void SetDropDownBackgroundResource(int id) { }
        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
        public void PerformItemClick(int position) => ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, this, position, position));
    }
    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected Button(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
    public class CompoundButton : Button, ICheckable
    {
        private bool isChecked;
        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public virtual bool Checked
        {
            get => isChecked;
            set { if (isChecked == value) return; isChecked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); checkedListener?.OnCheckedChanged(this, value); }
        }
        /// <summary>
        /// RadioButton inherits this toggle, so clicking a checked radio button unchecks it, unlike
        /// Android, where a checked RadioButton stays checked when toggled.
        /// </summary>
        public void Toggle() => Checked = !Checked;
        public override bool PerformClick() { Toggle(); return base.PerformClick(); }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        private IOnCheckedChangeListener checkedListener;
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => checkedListener = listener;
        public ColorStateList ButtonTintList { get; set; }
        public void SetButtonDrawable(Drawable d) { }
        public void SetButtonDrawable(int id) { }
        internal override void Apply(XElement e) { base.Apply(e); isChecked = MenuInflater.Attr(e, "checked") == "true"; }
        public interface IOnCheckedChangeListener { void OnCheckedChanged(CompoundButton buttonView, bool isChecked); }
        public class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; } public bool IsChecked { get; } }
    }
    public interface ICheckable { bool Checked { get; set; } void Toggle(); }
    public class CheckBox : CompoundButton { public CheckBox(Context context) : base(context) { } public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class RadioButton : CompoundButton { public RadioButton(Context context) : base(context) { } public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class Switch : CompoundButton { public Switch(Context context) : base(context) { } public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class ToggleButton : CompoundButton { public ToggleButton(Context context) : base(context) { } public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected ImageView(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Drawable Drawable { get; private set; }
        public int ImageResource { get; private set; }
        public Bitmap ImageBitmap { get; private set; }
        public void SetImageDrawable(Drawable d) => Drawable = d;
        public void SetImageResource(int id) { ImageResource = id; Drawable = new ResourceDrawable(id); }
        internal override void Apply(XElement e) { base.Apply(e); if (Resources.IdOf(MenuInflater.Attr(e, "src")) is var id and not 0) { ImageResource = id; Drawable = Resources.GetDrawable(id); } }
        public void SetImageBitmap(Bitmap b) { ImageBitmap = b; Drawable = b == null ? null : new BitmapDrawable(b); }
        public void SetImageURI(Net.Uri uri) { }
        public void SetColorFilter(Color color) { ColorFilter = new PorterDuffColorFilter(color, PorterDuff.Mode.SrcAtop); }
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { ColorFilter = new PorterDuffColorFilter(color, mode); }
        public void SetColorFilter(ColorFilter filter) => ColorFilter = filter;
        public void SetColorFilter(int color) => SetColorFilter(new Color(color));
        public void ClearColorFilter() => ColorFilter = null;
        public ColorFilter ColorFilter { get; private set; }
        public ColorStateList ImageTintList { get; set; }
        public void SetScaleType(ScaleType type) { }
        public ScaleType GetScaleType() => ScaleType.FitCenter;
        public void SetAdjustViewBounds(bool adjust) { }
        public int ImageAlpha { get; set; } = 255;
        public void SetImageAlpha(int alpha) => ImageAlpha = alpha;
        public Matrix ImageMatrix { get; set; }
        public sealed class ScaleType : Java.Lang.Object { public static readonly ScaleType FitCenter = new(), CenterCrop = new(), CenterInside = new(), Center = new(), FitXy = new(), Matrix = new(), FitStart = new(), FitEnd = new(); }
    }
    public class ImageButton : ImageView { public ImageButton(Context context) : base(context) { } public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { } public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { } }
    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public int Progress { get; set; } public int Max { get; set; } = 100; public int Min { get; set; } public bool Indeterminate { get; set; }
        public void SetProgress(int progress, bool animate) => Progress = progress;
        public Drawable IndeterminateDrawable { get; set; } public Drawable ProgressDrawable { get; set; }
        public ColorStateList IndeterminateTintList { get; set; } public ColorStateList ProgressTintList { get; set; }
    }
    public class SeekBar : ProgressBar { public SeekBar(Context context) : base(context) { } }
    public class Space : View { public Space(Context context) : base(context) { } public Space(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected LinearLayout(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Orientation Orientation { get; set; }
        public float WeightSum { get; set; }
        public GravityFlags Gravity { get; set; }
        public void SetGravity(GravityFlags g) => Gravity = g;
        public ShowDividers ShowDividers { get; set; }
        public Drawable DividerDrawable { get; set; }
        public void SetHorizontalGravity(GravityFlags g) { }
        public void SetVerticalGravity(GravityFlags g) { }
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }
    }
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    [Flags] public enum ShowDividers { None = 0, Beginning = 1, Middle = 2, End = 4 }
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected FrameLayout(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public GravityFlags Gravity { get; set; }
        }
    }
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public new class LayoutParams : MarginLayoutParams { public LayoutParams(int w, int h) : base(w, h) { } public LayoutParams(ViewGroup.LayoutParams s) : base(s) { } public void AddRule(LayoutRules verb) { } public void AddRule(LayoutRules verb, int subject) { } public void RemoveRule(LayoutRules verb) { } }
    }
    public enum LayoutRules { AlignParentTop = 10, AlignParentBottom = 12, AlignParentLeft = 9, AlignParentRight = 11, CenterInParent = 13, CenterVertical = 15, CenterHorizontal = 14, Below = 3, Above = 2, LeftOf = 0, RightOf = 1, AlignParentEnd = 21, AlignParentStart = 20 }
    public class ScrollView : FrameLayout { public ScrollView(Context context) : base(context) { } public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { } public void SmoothScrollTo(int x, int y) => ScrollTo(x, y); public bool FullScroll(FocusSearchDirection d) => true; public bool FillViewport { get; set; } }
    public class HorizontalScrollView : FrameLayout { public HorizontalScrollView(Context context) : base(context) { } public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { } public void SmoothScrollTo(int x, int y) => ScrollTo(x, y); public bool FullScroll(FocusSearchDirection d) => true; }
    public class TableLayout : LinearLayout { public TableLayout(Context context) : base(context) { } public TableLayout(Context context, IAttributeSet attrs) : base(context, attrs) { } public void SetColumnStretchable(int column, bool stretch) { } public bool StretchAllColumns { get; set; } }
    public class TableRow : LinearLayout { public TableRow(Context context) : base(context) { } public TableRow(Context context, IAttributeSet attrs) : base(context, attrs) { } public new class LayoutParams : LinearLayout.LayoutParams { public LayoutParams(int w, int h) : base(w, h) { } public LayoutParams(int w, int h, float weight) : base(w, h, weight) { } } }
    public class GridLayout : ViewGroup { public GridLayout(Context context) : base(context) { } public GridLayout(Context context, IAttributeSet attrs) : base(context, attrs) { } public int ColumnCount { get; set; } public int RowCount { get; set; } }
    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { } public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int CheckedRadioButtonId => Children.OfType<RadioButton>().FirstOrDefault(r => r.Checked)?.Id ?? -1;
        /// <summary>
        /// Buttons are unchecked only by Check and ClearCheck; setting a child's Checked directly
        /// leaves others checked, and CheckedChange is never raised in this stub, unlike Android,
        /// which keeps one checked and notifies.
        /// </summary>
        public void Check(int id) { foreach (var r in Children.OfType<RadioButton>()) r.Checked = r.Id == id; }
        public void ClearCheck() { foreach (var r in Children.OfType<RadioButton>()) r.Checked = false; }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; } public int CheckedId { get; } }
    }
    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { } public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int Year { get; private set; } = DateTime.Today.Year; public int Month { get; private set; } = DateTime.Today.Month - 1; public int DayOfMonth { get; private set; } = DateTime.Today.Day;
        public DateTime DateTime { get => new(Year, Month + 1, DayOfMonth); set => UpdateDate(value.Year, value.Month - 1, value.Day); }
        public long MinDate { get; set; } public long MaxDate { get; set; }
        public void UpdateDate(int year, int month, int day) { Year = year; Month = month; DayOfMonth = day; DateChanged?.Invoke(this, new DateChangedEventArgs(year, month, day)); }
        /// <summary>
        /// The listener argument is ignored and no event is raised, unlike Android, which registers
        /// the listener for later date changes.
        /// </summary>
        public void Init(int year, int month, int day, IOnDateChangedListener listener) { Year = year; Month = month; DayOfMonth = day; }
        public bool SpinnersShown { get; set; } public bool CalendarViewShown { get; set; }
        public event EventHandler<DateChangedEventArgs> DateChanged;
        public interface IOnDateChangedListener { void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth); }
        public class DateChangedEventArgs : EventArgs { public DateChangedEventArgs(int year, int month, int day) { Year = year; MonthOfYear = month; DayOfMonth = day; } public int Year { get; } public int MonthOfYear { get; } public int DayOfMonth { get; } }
    }
    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context) { } public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Setting Hour or Minute never raises TimeChanged, unlike Android, which notifies on time
        /// changes.
        /// </summary>
        public int Hour { get; set; } public int Minute { get; set; }
        public Java.Lang.Integer CurrentHour { get => new(Hour); set => Hour = value.Value; } public Java.Lang.Integer CurrentMinute { get => new(Minute); set => Minute = value.Value; }
        /// <summary>
        /// Ignored, so Is24HourView keeps its own value, unlike Android, which switches the
        /// picker's mode.
        /// </summary>
        public void SetIs24HourView(Java.Lang.Boolean is24) { }
        public bool Is24HourView { get; set; }
        public event EventHandler<TimeChangedEventArgs> TimeChanged;
        public class TimeChangedEventArgs : EventArgs { public TimeChangedEventArgs(int hour, int minute) { HourOfDay = hour; Minute = minute; } public int HourOfDay { get; } public int Minute { get; } }
    }
    public class Toast : Java.Lang.Object
    {
        public static readonly List<string> Shown = new();
        private readonly string text;
        private Toast(string text) { this.text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new(text);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new(context.GetString(resId));
        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => new(text?.ToString());
        /// <summary>
        /// Nothing is displayed; the text is appended to the shared Shown list under a lock so it
        /// can be inspected, unlike Android, which puts the toast on screen.
        /// </summary>
        public void Show() { lock (Shown) Shown.Add(text); }
        public void Cancel() { }
        public void SetGravity(GravityFlags gravity, int x, int y) { }
    }
    public enum ToastLength { Short = 0, Long = 1 }

    public interface IAdapter { int Count { get; } Java.Lang.Object GetItem(int position); long GetItemId(int position); View GetView(int position, View convertView, ViewGroup parent); }
    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { }
    public interface IFilterable { Filter Filter { get; } }
    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public event EventHandler DataSetChanged;
        public void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
        public void NotifyDataSetInvalidated() => NotifyDataSetChanged();
        public virtual bool HasStableIds => false;
        public virtual int ViewTypeCount => 1;
        public virtual int GetItemViewType(int position) => 0;
        public virtual bool IsEnabled(int position) => true;
    }
    public abstract class BaseAdapter<T> : BaseAdapter { public abstract T this[int position] { get; } public override Java.Lang.Object GetItem(int position) => null; }
    /// <summary>The untyped adapter: each item shown as its text.</summary>
    public class ArrayAdapter : BaseAdapter
    {
        private readonly global::System.Collections.IList objects;
        private readonly Context context;
        protected ArrayAdapter() { }
        public ArrayAdapter(Context context, int resource, global::System.Collections.IList objects) { this.context = context; this.objects = objects; }
        protected virtual Java.Lang.Object GetItemObject(int position) => objects[position]?.ToString();
        public override Java.Lang.Object GetItem(int position) => GetItemObject(position);
        public override int Count => objects.Count;
        public override long GetItemId(int position) => position;
        /// <summary>
        /// A new TextView is built on every call, ignoring the layout resource and convertView,
        /// unlike Android, which inflates the resource and can reuse convertView.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent) => new TextView(context) { Text = objects[position]?.ToString() };
        public void SetDropDownViewResource(int resource) { }
    }
    public class ArrayAdapter<T> : ArrayAdapter, IFilterable
    {
        private readonly List<T> items;
        public ArrayAdapter(Context context, int resource) : this(context, resource, new List<T>()) { }
        public ArrayAdapter(Context context, int resource, IList<T> objects) { Context = context; items = objects.ToList(); }
        public ArrayAdapter(Context context, int resource, T[] objects) : this(context, resource, (IList<T>)objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : this(context, resource, objects) { }
        public Context Context { get; }
        public override int Count => items.Count;
        protected override Java.Lang.Object GetItemObject(int position) => items[position]?.ToString();
        public new T GetItem(int position) => items[position];
        public T GetItemAt(int position) => items[position];
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent) => new TextView(Context) { Text = items[position]?.ToString() };
        public void Add(T item) { items.Add(item); NotifyDataSetChanged(); }
        public void AddAll(ICollection<T> collection) { items.AddRange(collection); NotifyDataSetChanged(); }
        public void Clear() { items.Clear(); NotifyDataSetChanged(); }
        public void SetDropDownViewResource(int resource) { }
        /// <summary>
        /// Always null, unlike Android's ArrayAdapter, which supplies a filter over its items.
        /// </summary>
        public virtual Filter Filter => null;
    }
    public abstract partial class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;
        public IOnItemClickListener OnItemClickListener { get; set; }
        public IOnItemSelectedListener OnItemSelectedListener { get; set; }
        public IOnItemLongClickListener OnItemLongClickListener { get; set; }
        public int SelectedItemPosition { get; private set; } = -1;
        /// <summary>
        /// The selection is set and the event and listener fire at once with a null view, even when
        /// the position is unchanged, unlike Android, which reports selection later and only on
        /// change.
        /// </summary>
        public void SetSelection(int position) { SelectedItemPosition = position; ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, position)); OnItemSelectedListener?.OnItemSelected(this, null, position, position); }
        /// <summary>
        /// Returns true even when no listener is set, unlike Android, which returns true only if a
        /// click listener was called.
        /// </summary>
        public bool PerformItemClick(View view, int position, long id) { ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id)); OnItemClickListener?.OnItemClick(this, view, position, id); return true; }
        public interface IOnItemClickListener { void OnItemClick(AdapterView parent, View view, int position, long id); }
        public interface IOnItemLongClickListener { bool OnItemLongClick(AdapterView parent, View view, int position, long id); }
        public interface IOnItemSelectedListener { void OnItemSelected(AdapterView parent, View view, int position, long id); void OnNothingSelected(AdapterView parent); }
        public class ItemClickEventArgs : EventArgs { public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; } public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; } }
        public class ItemLongClickEventArgs : ItemClickEventArgs { public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { Handled = handled; } public bool Handled { get; set; } }
        public class ItemSelectedEventArgs : ItemClickEventArgs { public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { } }
        public class NothingSelectedEventArgs : EventArgs { }
    }
    public partial class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { } public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        private IListAdapter adapter;
        /// <summary>As on a device: once header views are added, the adapter set is handed back wrapped with them.</summary>
        public IListAdapter Adapter { get => adapter; set => adapter = value != null && headers.Count > 0 ? new HeaderViewListAdapter(headers, value) : value; }
        public ChoiceMode ChoiceMode { get; set; }
        public void SetItemChecked(int position, bool value) { }
        public Drawable Divider { get; set; } public int DividerHeight { get; set; }
        public void SmoothScrollToPosition(int position) { }
    }
    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }
    public class Spinner : AdapterView { public Spinner(Context context) : base(context) { } public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { } public ISpinnerAdapter Adapter { get; set; } }
    public abstract class Filter : Java.Lang.Object
    {
        protected abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);
        protected abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);
        /// <summary>
        /// Filtering and publishing run synchronously on the calling thread, unlike Android, which
        /// filters on a worker thread and publishes on the UI thread.
        /// </summary>
        public void InvokeFilter(Java.Lang.ICharSequence constraint) => PublishResults(constraint, PerformFiltering(constraint));
        public void InvokeFilter(string constraint) => InvokeFilter(new Java.Lang.String(constraint));
        public class FilterResults : Java.Lang.Object { public Java.Lang.Object Values { get; set; } public int Count { get; set; } }
    }
    public class SearchView : LinearLayout
    {
        public SearchView(Context context) : base(context) { } public SearchView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void SetMaxWidth(int width) { }
        public string Query { get; private set; } = "";
        public void SetQuery(string query, bool submit) { Query = query; QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(true, query)); if (submit) QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(true, query)); }
        public bool Iconified { get; set; }
        public void SetIconifiedByDefault(bool iconified) { }
        public string QueryHint { get; set; }
        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;
        public interface IOnQueryTextListener { bool OnQueryTextChange(string newText); bool OnQueryTextSubmit(string query); }
        public interface IOnCloseListener { bool OnClose(); }
        /// <summary>
        /// The listener is dropped, so only the QueryTextChange and QueryTextSubmit events see
        /// SetQuery, unlike Android, which calls the listener.
        /// </summary>
        public void SetOnQueryTextListener(IOnQueryTextListener l) { }
        public void SetOnCloseListener(IOnCloseListener l) { }
        public class QueryTextChangeEventArgs : EventArgs { public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; } public bool Handled { get; set; } public string NewText { get; } }
        public class QueryTextSubmitEventArgs : EventArgs { public QueryTextSubmitEventArgs(bool handled, string query) { Handled = handled; Query = query; } public bool Handled { get; set; } public string Query { get; } }
    }
    public class PopupMenu : Java.Lang.Object
    {
        public PopupMenu(Context context, View anchor) { Menu = new Menu(context); }
        public IMenu Menu { get; }
        public MenuInflater MenuInflater => new(null);
        public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, Menu);
        /// <summary>
        /// Show does nothing and MenuItemClick is never raised in this stub, unlike Android, which
        /// displays the menu and reports item clicks.
        /// </summary>
        public void Show() { } public void Dismiss() { }
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public class MenuItemClickEventArgs : EventArgs { public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; } public bool Handled { get; set; } public IMenuItem Item { get; } }
    }
    public class PopupWindow : Java.Lang.Object
    {
        public PopupWindow(View contentView, int width, int height) { ContentView = contentView; } public PopupWindow(View contentView, int width, int height, bool focusable) : this(contentView, width, height) { }
        public View ContentView { get; set; } public bool IsShowing { get; private set; } public bool OutsideTouchable { get; set; } public float Elevation { get; set; }
        public void ShowAsDropDown(View anchor) => IsShowing = true; public void ShowAsDropDown(View anchor, int x, int y) => IsShowing = true; public void ShowAtLocation(View parent, GravityFlags g, int x, int y) => IsShowing = true;
        public void Dismiss() => IsShowing = false; public void SetBackgroundDrawable(Drawable d) { }
    }
}
