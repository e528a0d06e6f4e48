// The members and SDK parts the legacy Android app (086) calls that the newer apps did not need: the old
// support library names (Android.Support.*, over the AndroidX stand-ins), ModernHttpClient's message handler,
// gesture detection, scrolling, the date and time picker dialogs, expandable lists, context menus, default
// shared preferences, and the view and activity callbacks it overrides. Plain stand-ins, called members only.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Views
{
    public partial class View
    {
        /// <summary>Starts a contextual action mode: the callback fills its menu and prepares it; null when it declines.</summary>
        public ActionMode StartActionMode(ActionMode.ICallback callback)
        {
            var mode = new ActionMode(Context);
            var menu = new Menu(Context);
            if (!callback.OnCreateActionMode(mode, menu)) return null;
            callback.OnPrepareActionMode(mode, menu);
            return mode;
        }
        internal void FinishInflate() => OnFinishInflate();
        protected virtual void OnFinishInflate() { }
        protected virtual void OnConfigurationChanged(Content.Res.Configuration newConfig) { }
        public virtual void ComputeScroll() { }
        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) { }
        protected virtual IParcelable OnSaveInstanceState() => null;
        /// <summary>
        /// Adds the offset to TranslationY, where Android moves the view's layout top and bottom
        /// and leaves the translation alone.
        /// </summary>
        public void OffsetTopAndBottom(int offset) => TranslationY += offset;
    }
    public partial class KeyEvent { public bool HasModifiers(MetaKeyStates modifiers) => false; }
    public partial class ViewConfiguration { public int ScaledMinimumFlingVelocity => 50; }
    public partial class ViewGroup
    {
        public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;
        public class ChildViewAddedEventArgs : EventArgs
        {
            public ChildViewAddedEventArgs(View child, View parent) { Child = child; Parent = parent; }
            public View Child { get; } public View Parent { get; }
        }
        public View FocusedChild => Children.FirstOrDefault(c => c.IsFocused || (c is ViewGroup g && g.FocusedChild != null));
        /// <summary>
        /// Any negative child size (match or wrap) keeps the parent's mode and its size less
        /// padding, where Android turns wrap-content under an exact parent into an at-most spec: a
        /// parent exactly 500 with padding 20 and a wrap-content child gives exactly 480 here, not
        /// at most 480.
        /// </summary>
        public static int GetChildMeasureSpec(int spec, int padding, int childDimension) =>
            childDimension >= 0 ? MeasureSpec.MakeMeasureSpec(childDimension, MeasureSpecMode.Exactly) : MeasureSpec.MakeMeasureSpec(Math.Max(0, MeasureSpec.GetSize(spec) - padding), MeasureSpec.GetMode(spec));
        public event EventHandler<ChildViewRemovedEventArgs> ChildViewRemoved;
        public class ChildViewRemovedEventArgs : EventArgs
        {
            public ChildViewRemovedEventArgs(View child, View parent) { Child = child; Parent = parent; }
            public View Child { get; } public View Parent { get; }
        }
    }
    public partial class ActionMode
    {
        private readonly Context context;
        public ActionMode(Context context) { this.context = context; }
        public MenuInflater MenuInflater => new(context);
        public interface ICallback
        {
            bool OnCreateActionMode(ActionMode mode, IMenu menu);
            void OnDestroyActionMode(ActionMode mode);
            bool OnPrepareActionMode(ActionMode mode, IMenu menu);
        }
    }
    public interface IContextMenu : IMenu { IContextMenu SetHeaderTitle(string title); }
    public interface IContextMenuContextMenuInfo { }

    /// <summary>Reports a single tap (a down followed by an up) and a down to its listener.</summary>
    public class GestureDetector : Java.Lang.Object
    {
        private readonly IOnGestureListener listener;
        public GestureDetector(Context context, IOnGestureListener listener) { this.listener = listener; }
        /// <summary>
        /// An up fires OnSingleTapUp and OnSingleTapConfirmed at once, with no double-tap wait, and
        /// scrolls, flings, long presses, show presses and double taps are never reported, unlike
        /// Android.
        /// </summary>
        public bool OnTouchEvent(MotionEvent e) => e.Action switch
        {
            MotionEventActions.Down => listener.OnDown(e),
            MotionEventActions.Up => listener.OnSingleTapUp(e) | ((listener as IOnDoubleTapListener)?.OnSingleTapConfirmed(e) ?? false),
            _ => false
        };
        public interface IOnGestureListener
        {
            bool OnDown(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnLongPress(MotionEvent e);
            void OnShowPress(MotionEvent e);
        }
        public interface IOnDoubleTapListener { bool OnSingleTapConfirmed(MotionEvent e); bool OnDoubleTap(MotionEvent e); bool OnDoubleTapEvent(MotionEvent e); }
        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener
        {
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
            public virtual void OnLongPress(MotionEvent e) { }
            public virtual void OnShowPress(MotionEvent e) { }
            public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
            public virtual bool OnDoubleTap(MotionEvent e) => false;
            public virtual bool OnDoubleTapEvent(MotionEvent e) => false;
        }
    }

    /// <summary>Velocity of the moves added since it was obtained (pixels per unit of the last computation).</summary>
    public class VelocityTracker : Java.Lang.Object
    {
        private readonly List<MotionEvent> moves = new();
        private float yVelocity;
        public static VelocityTracker Obtain() => new();
        public void AddMovement(MotionEvent e) => moves.Add(e);
        /// <summary>
        /// Ignores event times: the Y velocity is last RawY minus first RawY, times units/1000, as
        /// if the moves took one second, so 100 to 400 with units 1000 gives 300, where Android
        /// divides by elapsed time; X is not tracked and pointerId is ignored.
        /// </summary>
        public void ComputeCurrentVelocity(int units) => yVelocity = moves.Count < 2 ? 0 : (moves[^1].RawY - moves[0].RawY) * units / 1000f;
        public float GetYVelocity(int pointerId) => yVelocity;
        public void Recycle() => moves.Clear();
    }
}

namespace Android.Widget
{
    /// <summary>Scrolls at once: a started scroll or fling is finished by the next offset computation.</summary>
    public class Scroller : Java.Lang.Object
    {
        public Scroller(Context context) { }
        public bool IsFinished { get; private set; } = true;
        public int CurrY { get; private set; }
        private int finalY;
        public void StartScroll(int startX, int startY, int dx, int dy) { CurrY = startY; finalY = startY + dy; IsFinished = false; }
        /// <summary>
        /// The end is start plus velocityY/10, clamped to minY..maxY: start 0, velocity 2000 and
        /// maxY 150 give 150, where Android decelerates along a friction curve.
        /// </summary>
        public void Fling(int startX, int startY, int velocityX, int velocityY, int minX, int maxX, int minY, int maxY) { CurrY = startY; finalY = Math.Clamp(startY + velocityY / 10, minY, maxY); IsFinished = false; }
        public bool ComputeScrollOffset() { if (IsFinished) return false; CurrY = finalY; IsFinished = true; return true; }
        public void ForceFinished(bool finished) => IsFinished = finished;
        public void AbortAnimation() { CurrY = finalY; IsFinished = true; }
    }

    public abstract partial class AdapterView
    {
        /// <summary>
        /// Fixed 0 unless a subclass overrides it, where Android returns the adapter's item count.
        /// </summary>
        public virtual int Count => 0;
        public class AdapterContextMenuInfo : Java.Lang.Object, IContextMenuContextMenuInfo
        {
            public AdapterContextMenuInfo(View targetView, int position, long id) { TargetView = targetView; Position = position; Id = id; }
            public View TargetView { get; } public int Position { get; } public long Id { get; }
        }
    }

    public partial class TextView { public void SetMinHeight(int minHeight) => MinHeight = minHeight; public int MinHeight { get; private set; } }
    public partial class ListView
    {
        private readonly List<View> headers = new();
        /// <summary>
        /// The header becomes a child view at its header index; Android instead wraps the adapter
        /// in a HeaderViewListAdapter.
        /// </summary>
        public void AddHeaderView(View v) { headers.Add(v); AddView(v, headers.Count - 1); }
        public int HeaderViewsCount => headers.Count;
    }
    /// <summary>A list's header views followed by its adapter's items.</summary>
    public class HeaderViewListAdapter : BaseAdapter
    {
        private readonly List<View> headers;
        public HeaderViewListAdapter(IList<View> headers, IListAdapter adapter) { this.headers = headers.ToList(); WrappedAdapter = adapter; }
        public IListAdapter WrappedAdapter { get; }
        public override int Count => headers.Count + WrappedAdapter.Count;
        public override Java.Lang.Object GetItem(int position) => position < headers.Count ? null : WrappedAdapter.GetItem(position - headers.Count);
        public override long GetItemId(int position) => position < headers.Count ? -1 : WrappedAdapter.GetItemId(position - headers.Count);
        public override View GetView(int position, View convertView, ViewGroup parent) =>
            position < headers.Count ? headers[position] : WrappedAdapter.GetView(position - headers.Count, convertView, parent);
    }

    public class CheckedTextView : TextView
    {
        public CheckedTextView(Context context) : base(context) { }
        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool Checked { get; set; }
    }

    /// <summary>A list of groups, each with its children, from an expandable list adapter; groups start collapsed.</summary>
    public class ExpandableListView : ListView
    {
        private readonly HashSet<int> expanded = new();
        public ExpandableListView(Context context) : base(context) { }
        public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public IExpandableListAdapter ExpandableListAdapter { get; private set; }
        public void SetAdapter(IExpandableListAdapter adapter) => ExpandableListAdapter = adapter;
        public bool ExpandGroup(int groupPos) => expanded.Add(groupPos);
        public bool CollapseGroup(int groupPos) => expanded.Remove(groupPos);
        public bool IsGroupExpanded(int groupPosition) => expanded.Contains(groupPosition);
        public event EventHandler<ChildClickEventArgs> ChildClick;
        public event EventHandler<GroupClickEventArgs> GroupClick;
        public bool PerformChildClick(int group, int child) { var e = new ChildClickEventArgs(this, null, group, child, child); ChildClick?.Invoke(this, e); return e.Handled; }
        public class ChildClickEventArgs : EventArgs
        {
            public ChildClickEventArgs(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id) { Parent = parent; ClickedView = clickedView; GroupPosition = groupPosition; ChildPosition = childPosition; Id = id; }
            public ExpandableListView Parent { get; } public View ClickedView { get; } public int GroupPosition { get; } public int ChildPosition { get; } public long Id { get; } public bool Handled { get; set; }
        }
        public class GroupClickEventArgs : EventArgs
        {
            public GroupClickEventArgs(ExpandableListView parent, View clickedView, int groupPosition, long id) { Parent = parent; ClickedView = clickedView; GroupPosition = groupPosition; Id = id; }
            public ExpandableListView Parent { get; } public View ClickedView { get; } public int GroupPosition { get; } public long Id { get; } public bool Handled { get; set; }
        }
    }
    public interface IExpandableListAdapter
    {
        int GroupCount { get; }
        int GetChildrenCount(int groupPosition);
    }
    public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
    {
        public abstract int GroupCount { get; }
        public abstract int GetChildrenCount(int groupPosition);
        public abstract Java.Lang.Object GetGroup(int groupPosition);
        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
        public abstract long GetGroupId(int groupPosition);
        public abstract long GetChildId(int groupPosition, int childPosition);
        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        public abstract bool IsChildSelectable(int groupPosition, int childPosition);
        public abstract bool HasStableIds { get; }
        public event EventHandler DataSetChanged;
        public void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }
}

namespace Android.App
{
    /// <summary>The action bar of an activity with the platform's own (non-support) bar.</summary>
    public class ActionBar : Java.Lang.Object
    {
        public string Title { get; set; }
        public Java.Lang.ICharSequence TitleFormatted { get; set; }
        public bool DisplayShowHomeEnabled { get; private set; } = true;
        public bool DisplayShowTitleEnabled { get; private set; } = true;
        public bool DisplayHomeAsUpEnabled { get; private set; }
        public void SetDisplayShowHomeEnabled(bool value) => DisplayShowHomeEnabled = value;
        public void SetDisplayShowTitleEnabled(bool value) => DisplayShowTitleEnabled = value;
        public void SetDisplayHomeAsUpEnabled(bool value) => DisplayHomeAsUpEnabled = value;
        public void SetTitle(int resId) => Title = Application.Context.GetString(resId);
    }
    public partial class Activity
    {
        private ActionBar actionBar;
        public ActionBar ActionBar => actionBar ??= new ActionBar();
        public virtual bool DispatchTouchEvent(MotionEvent ev) => (FindViewById(global::Android.Resource.Id.Content) ?? content)?.DispatchTouchEvent(ev) ?? false;
        public virtual bool OnContextItemSelected(IMenuItem item) => false;
        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
        /// <summary>
        /// Does nothing, so a long press never opens a context menu or leads to
        /// OnCreateContextMenu, unlike Android.
        /// </summary>
        public void RegisterForContextMenu(View view) { }
        public virtual void OnDetachedFromWindow() { }
    }

    /// <summary>A dialog that answers with a date; Set(...) is what the user picks.</summary>
    public class DatePickerDialog : AlertDialog
    {
        private readonly IOnDateSetListener listener;
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth) : base(context)
        { this.listener = listener; DatePicker = new DatePicker(context); DatePicker.UpdateDate(year, monthOfYear, dayOfMonth); }
        public DatePicker DatePicker { get; }
        public void Set(int year, int monthOfYear, int dayOfMonth) { DatePicker.UpdateDate(year, monthOfYear, dayOfMonth); listener?.OnDateSet(DatePicker, year, monthOfYear, dayOfMonth); Dismiss(); }
        public interface IOnDateSetListener { void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth); }
    }

    /// <summary>A dialog that answers with a time; Set(...) is what the user picks.</summary>
    public class TimePickerDialog : AlertDialog
    {
        private readonly IOnTimeSetListener listener;
        /// <summary>
        /// The start hour, minute and 24-hour choice are ignored, where Android shows them in the
        /// picker; the time reported comes only from Set.
        /// </summary>
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context) { this.listener = listener; }
        public void Set(int hourOfDay, int minute) { listener?.OnTimeSet(new TimePicker(Context) { Hour = hourOfDay, Minute = minute }, hourOfDay, minute); Dismiss(); }
        public interface IOnTimeSetListener { void OnTimeSet(TimePicker view, int hourOfDay, int minute); }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => context.GetSharedPreferences(App.Platform.PackageName + "_preferences", FileCreationMode.Private);
    }
}

namespace Android.Text { public class ClipboardManager : Java.Lang.Object { public string Text { get; set; } } }

namespace Android.Text.Util
{
    [Flags] public enum MatchOptions { WebUrls = 1, EmailAddresses = 2, PhoneNumbers = 4, MapAddresses = 8, All = 15 }
    /// <summary>
    /// Adds no links and returns false, where Android turns matches into clickable spans and
    /// returns true if it found any.
    /// </summary>
    public static class Linkify { public static bool AddLinks(Widget.TextView text, MatchOptions mask) => false; }
}

namespace Android.Animation { public interface ITimeInterpolator { } }

namespace Android.Util
{
    public enum LogPriority { Verbose = 2, Debug = 3, Info = 4, Warn = 5, Error = 6, Assert = 7 }
    public static partial class Log { public static int WriteLine(LogPriority priority, string tag, string msg) => Add(priority.ToString(), tag, msg); }
}

namespace Android.Text.Style { public class TypefaceSpan : CharacterStyle { public TypefaceSpan(string family) { } } }

namespace Android.Graphics { public partial class Paint { public Shader SetShader(Shader shader) => Shader = shader; } }

namespace Android.Views.Animations { public partial class TranslateAnimation { public bool FillEnabled { get; set; } } }

namespace ModernHttpClient
{
    /// <summary>ModernHttpClient's native handler: here the managed one.</summary>
    public class NativeMessageHandler : System.Net.Http.HttpClientHandler { }
    public partial class Resource { public partial class String { public static int library_name; } }
}

namespace ZXing.Mobile
{
    public partial class Resource
    {
        public partial class Id { public static int contentFrame; }
        public partial class Layout { public static int zxingscanneractivitylayout; public static int zxingscannerfragmentlayout; }
    }
}

namespace Android.Support.V4.App { public class NotificationCompat : AndroidX.Core.App.NotificationCompat { } }
namespace Android.Support.V4.View
{
    public static class ViewCompat
    {
        public static void SetAlpha(Views.View view, float value) => view.Alpha = value;
        public static void SetTranslationY(Views.View view, float value) => view.TranslationY = value;
    }
}
namespace Android.Support.Media
{
    public class ExifInterface : AndroidX.ExifInterface.Media.ExifInterface
    {
        public ExifInterface(string path) : base(path) { }
        public ExifInterface(System.IO.Stream stream) : base(stream) { }
        public new const string TagApertureValue = "ApertureValue", TagDatetimeDigitized = "DateTimeDigitized", TagExposureTime = "ExposureTime", TagFlash = "Flash",
            TagFocalLength = "FocalLength", TagGpsAltitude = "GPSAltitude", TagGpsAltitudeRef = "GPSAltitudeRef", TagGpsDatestamp = "GPSDateStamp",
            TagGpsLatitudeRef = "GPSLatitudeRef", TagGpsLongitudeRef = "GPSLongitudeRef", TagGpsProcessingMethod = "GPSProcessingMethod",
            TagGpsTimestamp = "GPSTimeStamp", TagImageLength = "ImageLength", TagImageWidth = "ImageWidth", TagIsoSpeedRatings = "ISOSpeedRatings",
            TagMake = "Make", TagModel = "Model", TagSubsecTime = "SubSecTime", TagSubsecTimeDigitized = "SubSecTimeDigitized",
            TagSubsecTimeOriginal = "SubSecTimeOriginal", TagWhiteBalance = "WhiteBalance";
    }
}
namespace Android.Support.Percent
{
    public class PercentRelativeLayout : RelativeLayout
    {
        public PercentRelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected PercentRelativeLayout(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(null) { }
    }
    public class PercentFrameLayout : FrameLayout
    {
        public PercentFrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected PercentFrameLayout(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(null) { }
    }
}
