/*
 * Builds property-grid items by reflecting over an object's public properties that can both be
 * read and written, leaving out those marked non-browsable or listed in IgnoreProperties. Each
 * item's read-only state and optional custom control, image, sub-adapter or full-width flag are
 * fixed when the item is created, from explicit overrides first and otherwise from the
 * BeforeDisplayProperty event. Items are created once and cached until ReloadItems is called, so
 * overrides, handlers and IgnoreProperties must be set before the first AllItems read or followed
 * by a reload. The adapter also relays item selection changes, runs registered callbacks on value
 * changes and answers validity queries from an optional predicate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Elberix.Connector.UI.TaskConfiguration.Controls.PropertyGrid
{
    public class ReflectingPropertyGridAdapter : PropertyGridAdapter
    {
        /// <summary>
        /// Cache filled on the first AllItems read; null until then and again after ReloadItems.
        /// </summary>
        private List<IReflectingPropertyGridItem> allItems;

        public bool ReadOnly { get; set; }

        public List<PropertyInfo> IgnoreProperties { get; } = new List<PropertyInfo>();

        public event EventHandler<BeforeDisplayPropertyEventArgs> BeforeDisplayProperty;

        public event EventHandler<IReflectingPropertyGridItem> SelectedPropertyChanged;

        private readonly Dictionary<string, Control> overrides = new Dictionary<string, Control>();
        private readonly Dictionary<string, List<Action<object>>> propertyChangeResponders = new Dictionary<string, List<Action<object>>>();

        public class CustomControlResult
        {
            public Control Control { get; set; }
            public Image Image { get; set; }
            public IAmazingPropertyGridAdapter SubAdapter { get; set; }
            public bool FullWidth { get; set; }
        }

        public class BeforeDisplayPropertyEventArgs : EventArgs
        {
            public ReflectingPropertyGridAdapter Adapter { get; internal set; }
            public PropertyInfo PropertyInfo { get; internal set; }
            public object Owner { get; internal set; }
            public Control Control { get; set; }
            public Image Image { get; set; }
            public IAmazingPropertyGridAdapter SubAdapter { get; set; }
            public bool FullWidth { get; set; }
        }

        private readonly Predicate<string> validatorOrNull;

        protected readonly object Obj;

        public ReflectingPropertyGridAdapter(object obj, Predicate<string> validatorOrNull = null)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            Obj = obj;
            this.validatorOrNull = validatorOrNull;
        }

        public IReflectingPropertyGridItem GetItem(PropertyInfo property)
        {
            // Returns null when the items have not been built yet or no item wraps the given
            // property.
            return CreatedItems?.FirstOrDefault(i => i.PropertyInfo == property);
        }

        /// <summary>
        /// Exposes the cache as is, so it is null before the first AllItems read.
        /// </summary>
        public IEnumerable<IReflectingPropertyGridItem> CreatedItems => allItems;

        public void RegisterForPropertyChangeNotification(string propertyName, Action<object> action)
        {
            // Several callbacks may be registered for one name; each is kept and run in
            // registration order.
            if (!propertyChangeResponders.ContainsKey(propertyName))
            {
                propertyChangeResponders.Add(propertyName, new List<Action<object>> {action});
            }
            else
            {
                (propertyChangeResponders[propertyName]).Add(action);
            }
        }

        public void NotifyPropertyValueChanged(PropertyInfo property, object owner)
        {
            if (propertyChangeResponders.ContainsKey(property.Name))
            {
                // The property is read again for each callback, so every callback receives the
                // value current at its call.
                propertyChangeResponders[property.Name].ForEach(a => a.Invoke(property.GetValue(owner)));
            }
        }
        
        public void Override(string propertyName, Control control)
        {
            // A later call for the same name replaces the earlier control.
            overrides[propertyName] = control;
        }

        public override IEnumerable<IPropertyGridItem> AllItems
        {
            get
            {
                // Only the cached list is built once; each read returns a new list sorted by the
                // items' ToolTipText.
                return (allItems
                       ?? (allItems = Obj.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite)
                                 .Where(p => IsBrowsable(p) && !IgnoreProperties.Contains(p))
                                 .Select(p =>
                                 {
                                     // The adapter-wide ReadOnly flag forces every item read-only;
                                     // otherwise the property's ReadOnlyAttribute decides.
                                     var item = new ReflectingPropertyGridItem(p, this, Obj,
                                         ReadOnly || IsReadOnly(p), OnBeforeDisplayProperty(p, Obj));
                                     // Every item's selection change is forwarded through this
                                     // adapter's SelectedPropertyChanged event.
                                     item.SelectedPropertyChanged += OnGridItemOnSelectedPropertyChanged;
                                     return item;
                                 }).ToList<IReflectingPropertyGridItem>())).OrderBy(x => x.ToolTipText).ToList();
            }
        }

        public void ReloadItems() => allItems = null;

        private void OnGridItemOnSelectedPropertyChanged(object sender, IReflectingPropertyGridItem item)
        {
            SelectedPropertyChanged?.Invoke(sender, item);
        }

        internal bool IsPropertyValid(string propertyName)
        {
            // With no validator every property counts as valid.
            return this.validatorOrNull?.Invoke(propertyName) ?? true;
        }

        protected virtual CustomControlResult OnBeforeDisplayProperty(PropertyInfo propertyInfo, object owner)
        {
            if (overrides.ContainsKey(propertyInfo.Name))
            {
                // An override wins over the event and supplies only a control, leaving image,
                // sub-adapter and full-width at their defaults.
                return new CustomControlResult { Control = overrides[propertyInfo.Name] };
            }

            if (BeforeDisplayProperty != null)
            {
                var e = new BeforeDisplayPropertyEventArgs { PropertyInfo = propertyInfo, Owner = owner, Adapter = this };
                // All handlers share one args object, so values set by a later handler overwrite
                // those of earlier ones.
                BeforeDisplayProperty(this, e);
                return new CustomControlResult { Control = e.Control, Image = e.Image, SubAdapter = e.SubAdapter, FullWidth = e.FullWidth };
            }
            // Null means neither an override nor a handler exists for this property.
            return null;
        }

        protected virtual bool IsBrowsable(PropertyInfo propertyInfo)
        {
            var browsableAttribute = propertyInfo.GetCustomAttribute<BrowsableAttribute>(true);
            // A property without the attribute is shown.
            return browsableAttribute == null || browsableAttribute.Browsable;
        }

        protected virtual bool IsReadOnly(PropertyInfo propertyInfo)
        {
            var readOnlyAttribute = propertyInfo.GetCustomAttribute<ReadOnlyAttribute>(true);
            // A property without the attribute is editable.
            return readOnlyAttribute != null && readOnlyAttribute.IsReadOnly;
        }
    }
}
