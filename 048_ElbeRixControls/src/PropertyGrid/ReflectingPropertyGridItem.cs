/*
 * Presents one reflected property of an object as a row of the property grid, taking its name,
 * category and tooltip from the property's attributes. The editor is the control the adapter
 * supplied, else a TypeControl built for the property type and loaded with the current value.
 * Edits from the TypeControl are written straight to the property and then reported to the
 * adapter, and focusing the editor raises SelectedPropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ElbeRix.Controls.ToolTips;
using ElbeRix.Controls.TypeControls;

namespace ElbeRix.Controls.PropertyGrid
{
    /// <summary>
    /// One public property of the adapter's object: named by its DisplayName, grouped by its
    /// Category, edited by the control the adapter's BeforeDisplayProperty hands in or else by the
    /// type control for the property's type. An edit is written to the property and reported
    /// through the adapter.
    /// </summary>
    public class ReflectingPropertyGridItem : PropertyGridItem, IReflectingPropertyGridItem
    {
        private readonly ReflectingPropertyGridAdapter adapter;
        private readonly object owner;
        private readonly ReflectingPropertyGridAdapter.CustomControlResult customOrNull;

        public ReflectingPropertyGridItem(PropertyInfo propertyInfo, ReflectingPropertyGridAdapter adapter, object owner, bool readOnly, ReflectingPropertyGridAdapter.CustomControlResult customOrNull)
        {
            PropertyInfo = propertyInfo;
            this.adapter = adapter;
            this.owner = owner;
            this.customOrNull = customOrNull;
            ReadOnly = readOnly;
            // Validity is asked of the adapter once, at construction; SetValue does not read it
            // again.
            IsValid = adapter.IsPropertyValid(propertyInfo.Name);
        }

        public event EventHandler<IReflectingPropertyGridItem> SelectedPropertyChanged;

        public PropertyInfo PropertyInfo { get; }

        public bool IgnoreCategory { get; set; }

        public override string Name => PropertyInfo.GetCustomAttribute<DisplayNameAttribute>(true)?.DisplayName ?? PropertyInfo.Name;

        public override string Category => IgnoreCategory ? null : PropertyInfo.GetCustomAttribute<CategoryAttribute>(true)?.Category;

        public override string ToolTipText => PropertyInfo.GetCustomAttribute<TooltipAttribute>(true)?.Value;

        public override Image Image => customOrNull?.Image;

        public override bool FullWidth => customOrNull?.FullWidth ?? false;

        public override IAmazingPropertyGridAdapter SubAdapter => customOrNull?.SubAdapter;

        public override Control CreateControl()
        {
            Control control = customOrNull?.Control;
            if (control == null)
            {
                var type = PropertyInfo.PropertyType;
                var typeControl = new TypeControl();
                // For an enum each value maps to its ToString text as the choices; other types get
                // no choice list. The callback ignores isScript and writes whatever value comes.
                typeControl.Bind(type, type.IsEnum ? Enum.GetValues(type).Cast<object>().ToDictionary(v => v, v => v.ToString()) : null, (value, isScript) => SetValue(value));
                typeControl.SetValue(PropertyInfo.GetValue(owner), true);
                typeControl.Enabled = !ReadOnly;
                control = typeControl;
            }
            // The item is passed as both sender and argument, so listeners learn which property
            // got the focus.
            control.Enter += (s, e) => SelectedPropertyChanged?.Invoke(this, this);
            return control;
        }

        private void SetValue(object value)
        {
            // The property is written first, so the adapter already sees the new value in both
            // notifications, which come in this order.
            PropertyInfo.SetValue(owner, value);
            adapter.OnPropertyChanged(this, value);
            adapter.NotifyPropertyValueChanged(PropertyInfo, owner);
        }
    }
}
