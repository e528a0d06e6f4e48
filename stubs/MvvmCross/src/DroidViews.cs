// A plain stand-in for MvvmCross 3's bindable Android views (Cirrious.MvvmCross.Binding.Droid.Views): adapters
// over an ItemsSource that make each item's view from its template layout (bound to the item; with no template,
// a text view with the item's ToString), a linear layout that shows its adapter's items as children, list views,
// spinners (their selected item bound two-way), image views showing the local image file their ImageUrl names,
// list item views, the current binding context during inflation, and the binding helpers the legacy app (086)
// calls. Called members only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;

namespace Cirrious.MvvmCross.Binding
{
    public static class MvxBindingTrace { public static void Warning(string message, params object[] args) => CrossCore.Platform.MvxTrace.Warning(message, args); }
}

namespace Cirrious.MvvmCross.Binding.Attributes
{
    [AttributeUsage(AttributeTargets.Property)] public class MvxSetToNullAfterBindingAttribute : Attribute { }
}

namespace Cirrious.MvvmCross.Binding.ExtensionMethods
{
    public static class MvxEnumerableExtensions
    {
        public static int Count(this IEnumerable items) => items == null ? 0 : Enumerable.Count(items.Cast<object>());
        public static object ElementAt(this IEnumerable items, int position) => Enumerable.ElementAt(items.Cast<object>(), position);
        public static int GetPosition(this IEnumerable items, object item) => items.Cast<object>().ToList().IndexOf(item);
    }
}

namespace Cirrious.MvvmCross.Binding.BindingContext
{
    public static class MvxBindingContextOwnerExtensions
    {
        public static void ClearAllBindings(this IMvxBindingContextOwner owner) => owner.BindingContext?.ClearAllBindings();
    }
}

namespace Cirrious.MvvmCross.Binding.Droid.BindingContext
{
    /// <summary>The binding context whose layout is being inflated (views made from it bind through it).</summary>
    public static class MvxAndroidBindingContextHelpers
    {
        [ThreadStatic] private static Stack<IMvxAndroidBindingContext> current;
        internal static Stack<IMvxAndroidBindingContext> Stack => current ??= new Stack<IMvxAndroidBindingContext>();
        public static IMvxAndroidBindingContext Current() => Stack.Count > 0 ? Stack.Peek() : null;
    }
    public static class MvxBindingContextOwnerDroidExtensions
    {
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup) =>
            ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup);
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToRoot) =>
            ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup, attachToRoot);
    }
}

namespace Cirrious.MvvmCross.Binding.Droid.Views
{
    public static class MvxAttributeHelpers
    {
        /// <summary>The layout named by a view's MvxItemTemplate attribute ("@layout/name"), 0 without one.</summary>
        public static int ReadListItemTemplateId(Context context, IAttributeSet attrs)
        {
            var value = attrs?.GetAttributeValue(null, "MvxItemTemplate");
            return value == null ? 0 : Android.App.Platform.Resources.IdOf(value);
        }
    }

    public interface IMvxAdapter : IListAdapter, ISpinnerAdapter
    {
        IEnumerable ItemsSource { get; set; }
        int ItemTemplateId { get; set; }
        object GetRawItem(int position);
        int GetPosition(object value);
        new View GetView(int position, View convertView, ViewGroup parent);
    }
    public interface IMvxAdapterWithChangedEvent : IMvxAdapter
    {
        new event EventHandler<NotifyCollectionChangedEventArgs> DataSetChanged;
    }
    public interface IMvxWithChangeAdapter
    {
        IMvxAdapterWithChangedEvent Adapter { get; }
        void AdapterOnDataSetChanged(object sender, NotifyCollectionChangedEventArgs eventArgs);
    }
    public static class MvxViewGroupExtensions
    {
        /// <summary>Shows the adapter's items as the group's children again, after its items changed.</summary>
        public static void UpdateDataSetFromChange<T>(this T viewGroup, object sender, NotifyCollectionChangedEventArgs eventArgs) where T : ViewGroup, IMvxWithChangeAdapter
        {
            viewGroup.RemoveAllViews();
            var adapter = viewGroup.Adapter;
            for (var i = 0; i < adapter.Count; i++) viewGroup.AddView(adapter.GetView(i, null, viewGroup));
        }
    }

    /// <summary>An adapter over ItemsSource: each item's view is its template layout, bound to the item.</summary>
    public class MvxAdapter : BaseAdapter, IMvxAdapter
    {
        private IEnumerable itemsSource;
        public MvxAdapter(Context context) : this(context, MvxAndroidBindingContextHelpers.Current()) { }
        public MvxAdapter(Context context, IMvxAndroidBindingContext bindingContext)
        {
            Context = context;
            BindingContext = bindingContext ?? new MvxAndroidBindingContext(context, null);
        }
        protected Context Context { get; }
        protected IMvxAndroidBindingContext BindingContext { get; }
        public int ItemTemplateId { get; set; }
        /// <summary>
        /// This stub never reads this template: BaseAdapter's GetDropDownView falls back to
        /// GetView, so spinner drop-down rows are built from ItemTemplateId, whereas MvvmCross's
        /// adapter overrides GetDropDownView to inflate this template.
        /// </summary>
        public int DropDownItemTemplateId { get; set; }
        public virtual IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                if (itemsSource is INotifyCollectionChanged old) old.CollectionChanged -= OnItemsSourceCollectionChanged;
                itemsSource = value;
                if (itemsSource is INotifyCollectionChanged now) now.CollectionChanged += OnItemsSourceCollectionChanged;
                NotifyDataSetChanged();
            }
        }
        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => NotifyDataSetChanged(e);
        public new virtual void NotifyDataSetChanged() => NotifyDataSetChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        public virtual void NotifyDataSetChanged(NotifyCollectionChangedEventArgs e) => base.NotifyDataSetChanged();
        public override int Count => itemsSource?.Cast<object>().Count() ?? 0;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEmpty => Count == 0;
        public virtual object GetRawItem(int position) => itemsSource.Cast<object>().ElementAt(position);
        public virtual int GetPosition(object value) => itemsSource == null ? -1 : itemsSource.Cast<object>().ToList().IndexOf(value);
        /// <summary>
        /// GetItem gives null here, for every position; MvvmCross's adapter wraps the raw item in a
        /// Java object, so Android code that asks the adapter for an item gets that item.
        /// </summary>
        public override Java.Lang.Object GetItem(int position) => null;
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent, ItemTemplateId);
        protected virtual View GetView(int position, View convertView, ViewGroup parent, int templateId) =>
            GetBindableView(convertView, GetRawItem(position), templateId);
        protected virtual View GetBindableView(View convertView, object source, int templateId)
        {
            if (templateId == 0) return SetText(convertView as TextView ?? new TextView(Context), source);
            if (convertView is MvxListItemView item && item.TemplateId == templateId) { item.DataContext = source; return item; }
            return new MvxListItemView(Context, BindingContext.LayoutInflater, source, templateId);
        }
        private static TextView SetText(TextView view, object source) { view.Text = source?.ToString(); return view; }
        protected override void Dispose(bool disposing) { if (disposing) ItemsSource = null; base.Dispose(disposing); }
    }

    public class MvxAdapterWithChangedEvent : MvxAdapter, IMvxAdapterWithChangedEvent
    {
        public MvxAdapterWithChangedEvent(Context context) : base(context) { }
        public new event EventHandler<NotifyCollectionChangedEventArgs> DataSetChanged;
        public override void NotifyDataSetChanged(NotifyCollectionChangedEventArgs e)
        {
            base.NotifyDataSetChanged(e);
            DataSetChanged?.Invoke(this, e);
        }
    }

    public abstract class MvxBaseListItemView : FrameLayout
    {
        protected MvxBaseListItemView(Context context) : base(context) { }
    }

    /// <summary>An item's view: its template layout inflated and bound with the item as data context.</summary>
    public class MvxListItemView : MvxBaseListItemView, Cirrious.CrossCore.Core.IMvxDataConsumer, IMvxBindingContextOwner
    {
        public MvxListItemView(Context context, LayoutInflater layoutInflater, object dataContext, int templateId) : base(context)
        {
            TemplateId = templateId;
            BindingContext = new MvxAndroidBindingContext(context, null, dataContext);
            if (templateId != 0) ((IMvxAndroidBindingContext)BindingContext).BindingInflate(templateId, this, true);
        }
        public int TemplateId { get; }
        public IMvxBindingContext BindingContext { get; set; }
        public object DataContext { get => BindingContext.DataContext; set => BindingContext.DataContext = value; }
    }

    /// <summary>A linear layout whose children are its adapter's item views, rebuilt when the items change.</summary>
    public class MvxLinearLayout : LinearLayout, IMvxWithChangeAdapter
    {
        private IMvxAdapterWithChangedEvent adapter;
        public MvxLinearLayout(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapterWithChangedEvent(context)) { }
        public MvxLinearLayout(Context context, IAttributeSet attrs, IMvxAdapterWithChangedEvent adapter) : base(context, attrs)
        {
            var templateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
            if (adapter != null) { Adapter = adapter; Adapter.ItemTemplateId = templateId; }
        }
        public IMvxAdapterWithChangedEvent Adapter
        {
            get => adapter;
            protected set
            {
                if (adapter != null) adapter.DataSetChanged -= AdapterOnDataSetChanged;
                if (adapter != null && value != null) { value.ItemsSource = adapter.ItemsSource; value.ItemTemplateId = adapter.ItemTemplateId; }
                adapter = value;
                if (adapter != null) adapter.DataSetChanged += AdapterOnDataSetChanged;
            }
        }
        [Attributes.MvxSetToNullAfterBinding]
        public IEnumerable ItemsSource { get => Adapter.ItemsSource; set => Adapter.ItemsSource = value; }
        public int ItemTemplateId { get => Adapter.ItemTemplateId; set => Adapter.ItemTemplateId = value; }
        public virtual void AdapterOnDataSetChanged(object sender, NotifyCollectionChangedEventArgs eventArgs) => this.UpdateDataSetFromChange(sender, eventArgs);
    }

    public class MvxListView : ListView
    {
        public MvxListView(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapter(context)) { }
        public MvxListView(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs)
        {
            if (adapter == null) return;
            adapter.ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
            Adapter = adapter;
            ItemClick += (s, e) => { if (ItemClickCommand?.CanExecute(Adapter.GetRawItem(e.Position)) == true) ItemClickCommand.Execute(Adapter.GetRawItem(e.Position)); };
        }
        public new IMvxAdapter Adapter { get => base.Adapter as IMvxAdapter; set => base.Adapter = value; }
        public IEnumerable ItemsSource { get => Adapter.ItemsSource; set => Adapter.ItemsSource = value; }
        public int ItemTemplateId { get => Adapter.ItemTemplateId; set => Adapter.ItemTemplateId = value; }
        public System.Windows.Input.ICommand ItemClickCommand { get; set; }
    }

    /// <summary>A spinner over an adapter: its items from ItemsSource, the selected one bound through "SelectedItem".</summary>
    public class MvxSpinner : Spinner
    {
        public MvxSpinner(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapter(context)) { }
        public MvxSpinner(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs)
        {
            adapter.ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
            Adapter = adapter;
        }
        public new IMvxAdapter Adapter { get => base.Adapter as IMvxAdapter; set => base.Adapter = value; }
        [Attributes.MvxSetToNullAfterBinding]
        public IEnumerable ItemsSource { get => Adapter.ItemsSource; set => Adapter.ItemsSource = value; }
        public int ItemTemplateId { get => Adapter.ItemTemplateId; set => Adapter.ItemTemplateId = value; }
    }

    /// <summary>An image view showing the image file ImageUrl names (a path on the device); none while there is no such file.</summary>
    public class MvxImageView : ImageView
    {
        private string imageUrl;
        public MvxImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string ImageUrl
        {
            get => imageUrl;
            // Only a path to an existing local file shows an image here, and any other value
            // clears it; MvvmCross's image view hands the value to its image helper, which can
            // also fetch http addresses.
            set { imageUrl = value; SetImageBitmap(!string.IsNullOrEmpty(value) && System.IO.File.Exists(value) ? Android.Graphics.BitmapFactory.DecodeFile(value) : null); }
        }
    }
}

namespace Cirrious.MvvmCross.Binding.Droid.Target
{
    using Cirrious.MvvmCross.Binding.Droid.Views;

    /// <summary>A spinner's selected item, two-way: a value selects the item equal to it, a pick tells the picked item.</summary>
    public class MvxSpinnerSelectedItemBinding : MvxAndroidTargetBinding
    {
        private readonly MvxSpinner spinner;
        private object currentValue;
        public MvxSpinnerSelectedItemBinding(MvxSpinner spinner) : base(spinner) { this.spinner = spinner; }
        public override Type TargetType => typeof(object);
        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;
        protected override void SetValueImpl(object target, object value)
        {
            var position = spinner.Adapter.GetPosition(value);
            if (position < 0) return; // not among the items (yet)
            currentValue = value;
            spinner.SetSelection(position);
        }
        public override void SubscribeToEvents() => spinner.ItemSelected += ItemSelected;
        private void ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var value = spinner.Adapter.GetRawItem(e.Position);
            if (Equals(value, currentValue)) return;
            currentValue = value;
            FireValueChanged(value);
        }
        protected override void Dispose(bool isDisposing) { if (isDisposing) spinner.ItemSelected -= ItemSelected; base.Dispose(isDisposing); }
    }
}
