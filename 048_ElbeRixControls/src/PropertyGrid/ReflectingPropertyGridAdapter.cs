/*
 * Shows the readable and writable public properties of one object as property grid items, built by
 * reflection on the first read of AllItems and cached until ReloadItems clears the cache.
 * Properties are filtered by the Browsable attribute and an ignore list, and sorted by tooltip
 * text. An item is read-only when the adapter flag is set or the property carries a ReadOnly
 * attribute. For each property a per-name override control wins; otherwise BeforeDisplayProperty
 * subscribers may supply a control, image, sub-adapter or full-width flag. Item selection changes
 * are forwarded through this adapter, and registered callbacks receive a property's current value
 * when a change is reported.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Designer.CodeEditor;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Controls.PropertyGrid
{
    /// <summary>
    ///     This class allows displaying Values of properties that can be found through reflection in a proper <see cref="MioPropertyGrid" />
    /// </summary>
    public class ReflectingPropertyGridAdapter : PropertyGridAdapter
    {
        /// <summary>
        /// Customization handed to each new item, filled either from an override control or from
        /// the values BeforeDisplayProperty handlers left on their event args.
        /// </summary>
        public class CustomControlResult
        {
            public Control Control { get; set; }
            public Image Image { get; set; }
            public IAmazingPropertyGridAdapter SubAdapter { get; set; }

            public bool FullWidth { get; set; }
        }

        /// <summary>
        /// The adapter fills Adapter, PropertyInfo and Owner; handlers set the remaining four
        /// properties, which are copied into a CustomControlResult after all handlers have run.
        /// </summary>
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

        public bool ReadOnly { get; set; }
        public event EventHandler<BeforeDisplayPropertyEventArgs> BeforeDisplayProperty;
        public event EventHandler<IReflectingPropertyGridItem> SelectedPropertyChanged;

        /// <summary>
        /// Consulted only while items are built, so entries added after the first AllItems read
        /// take effect only after ReloadItems.
        /// </summary>
        public List<PropertyInfo> IgnoreProperties { get; } = new List<PropertyInfo>();
        /// <summary>
        /// Keyed by property name and, like IgnoreProperties, read only when items are built.
        /// </summary>
        private readonly Dictionary<string, Control> _overrides = new Dictionary<string, Control>();
        private readonly Dictionary<string, List<Action<object>>> _propertyChangeResponders = new Dictionary<string, List<Action<object>>>();

        protected readonly object Obj;

        /// <summary>
        /// Null until the first AllItems read and again after ReloadItems.
        /// </summary>
        private IReadOnlyList<IReflectingPropertyGridItem> _allItems;
        private readonly Predicate<string> _validatorOrNull;

        /// <summary>
        ///     Get an owner whose <paramref name="obj" />´s public properties can be shown and edited in a
        ///     <see cref="MioPropertyGrid" />
        /// </summary>
        /// <param name="obj">The object owning the properties that are to be shown/edited</param>
        /// <param name="validatorOrNull">a validator that may be used to deside wether a property is valid or not</param>
        public ReflectingPropertyGridAdapter(object obj, Predicate<string> validatorOrNull = null)
        {
            Obj = obj ?? throw new ArgumentNullException(nameof(obj));
            _validatorOrNull = validatorOrNull;
        }


        public IReflectingPropertyGridItem GetItem(PropertyInfo property)
        {
            return CreatedItems?.FirstOrDefault(i => i.PropertyInfo == property);
        }


        /// <summary>
        /// Null until AllItems has been read at least once, so GetItem before that returns null.
        /// </summary>
        public IEnumerable<IReflectingPropertyGridItem> CreatedItems => _allItems;

        /// <summary>
        /// Callbacks accumulate per name; registering the same action twice makes it run twice per
        /// notification.
        /// </summary>
        public void RegisterForPropertyChangeNotification(string propertyName, Action<object> action)
        {
            if (!_propertyChangeResponders.ContainsKey(propertyName))
            {
                _propertyChangeResponders.Add(propertyName, new List<Action<object>> { action });
            }
            else
            {
                _propertyChangeResponders[propertyName].Add(action);
            }
        }

        public void NotifyPropertyValueChanged(PropertyInfo property, object owner)
        {
            if (_propertyChangeResponders.TryGetValue(property.Name, out List<Action<object>> responders))
            {
                // The value is read by reflection from the given owner once per responder, so two
                // responders mean two GetValue calls.
                responders.ForEach(a => a.Invoke(property.GetValue(owner)));
            }
        }

        public void Override(string propertyName, Control control)
        {
            // Assigning through the indexer replaces any control registered earlier for the same
            // name.
            _overrides[propertyName] = control;
        }

        public override IEnumerable<IPropertyGridItem> AllItems => _allItems ?? (_allItems = CreateItems());

        private IReadOnlyList<IReflectingPropertyGridItem> CreateItems()
        {
            return Obj.GetType().GetProperties()
                .Where(p => p.CanRead && p.CanWrite)
                .Where(p => IsBrowsable(p) && !IgnoreProperties.Contains(p))
                .Select(p =>
                {
                    // The display callback runs here once per property, so BeforeDisplayProperty
                    // handlers or overrides added later only reach items built after ReloadItems.
                    var g = new ReflectingPropertyGridItem(p, this, Obj, ReadOnly || IsReadOnly(p), OnBeforeDisplayProperty(p, Obj));
                    g.SelectedPropertyChanged += OnGridItemOnSelectedPropertyChanged;
                    return g;
                })
                .ToList<IReflectingPropertyGridItem>()
                .OrderBy(x => x.ToolTipText)
                .ToList();
        }

        public void ReloadItems()
        {
            _allItems = null;
        }

        private void OnGridItemOnSelectedPropertyChanged(object sender, IReflectingPropertyGridItem item)
        {
            SelectedPropertyChanged?.Invoke(sender, item);
        }

        internal bool IsPropertyValid(string propertyName)
        {
            // Without a validator every property counts as valid.
            return _validatorOrNull?.Invoke(propertyName) ?? true;
        }


        protected virtual CustomControlResult OnBeforeDisplayProperty(PropertyInfo propertyInfo, object owner)
        {
            // An override skips BeforeDisplayProperty entirely, so SubAdapter stays null and
            // FullWidth stays false for overridden properties.
            if (_overrides.TryGetValue(propertyInfo.Name, out Control c))
            {
                // give default script editor decal image for secure code editors
                bool IsSecureCodeEditor = propertyInfo.Name == "CellColor" || propertyInfo.Name == "DefaultValue";
                return new CustomControlResult
                {
                    Control = c,
                    Image = IsSecureCodeEditor ? ScriptEditorIcons.FlowScriptIcon : null
                };
            }
            // With no override and no subscribers the item receives null instead of a result.
            if (BeforeDisplayProperty != null)
            {
                var e = new BeforeDisplayPropertyEventArgs
                {
                    PropertyInfo = propertyInfo,
                    Owner = owner,
                    Adapter = this
                };
                // All handlers share one args object, so when several set the same property the
                // last one to run wins.
                BeforeDisplayProperty(this, e);
                return new CustomControlResult
                {
                    Control = e.Control,
                    Image = e.Image,
                    SubAdapter = e.SubAdapter,
                    FullWidth = e.FullWidth
                };
            }
            return null;
        }

        protected virtual bool IsBrowsable(PropertyInfo propertyInfo)
        {
            var att = propertyInfo.GetCustomAttribute<BrowsableAttribute>(true);
            // A property without the attribute counts as browsable; the attribute is also looked
            // up on inherited declarations.
            return att == null || att.Browsable;
        }

        protected virtual bool IsReadOnly(PropertyInfo propertyInfo)
        {
            var att = propertyInfo.GetCustomAttribute<ReadOnlyAttribute>(true);
            // A property without the attribute is editable unless the adapter-wide ReadOnly flag
            // is set.
            return att != null && att.IsReadOnly;
        }
    }
}
