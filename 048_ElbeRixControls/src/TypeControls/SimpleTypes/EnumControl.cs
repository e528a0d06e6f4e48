/*
 * Implements a drop-down list of EnumItem entries, each holding a value, a display text and an
 * enabled flag. Entries come from a list, a dictionary of value to text, or plain objects. Rows
 * are owner-drawn, and disabled entries are greyed out. Picking a disabled entry puts back the
 * last accepted item, held in SelectedEnumItem. When an item is accepted, or SetFocus is called,
 * the callback receives SelectedEnumItem.Value with false, and only if SelectedEnumItem is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.White;

namespace ElbeRix.Controls.TypeControls.SimpleTypes
{
    /// <summary>
    /// Control for displaying enums and enum-like items.
    /// </summary>
    /// Implements <see cref="ITypeControl"/>
    public class EnumControl : WhiteComboBox, ITypeControl
    {
        /// <summary>
        /// Public and settable, so a listener can be attached or replaced after construction.
        /// </summary>
        public TypeControlValueChanged SelectedItemChanged { get; set; }

        /// <summary>
        /// The last item accepted by a user choice or by SetValue; used to undo a pick of a
        /// disabled item.
        /// </summary>
        public EnumItem SelectedEnumItem { get; private set; }

        /// <summary>
        /// Rebuilt as a new list from Items on every access, including once per drawn row.
        /// </summary>
        private List<EnumItem> EnumItems { get { return Items.OfType<EnumItem>().ToList(); } }

        public EnumControl()
        {
            Initialize(new List<EnumItem>(), null);
        }

        public EnumControl(List<EnumItem> enumItems, TypeControlValueChanged changed = null)
        {
            enumItems = enumItems ?? new List<EnumItem>();
            Initialize(enumItems, changed);
        }

        public EnumControl(Dictionary<object, string> enumValues, TypeControlValueChanged changed = null)
        {
            // Each key becomes the item's Value and each string its DisplayValue; a null
            // dictionary gives an empty list.
            var itemList = enumValues?.Select(p => new EnumItem() { Value = p.Key, DisplayValue = p.Value }).ToList();
            itemList = itemList ?? new List<EnumItem>();
            Initialize(itemList, changed);
        }

        public void ReloadItems(List<object> items)
        {
            // DisplayValue comes from each object's ToString, so a null element throws; a null
            // list gives an empty combo.
            var itemList = items?.Select(p => new EnumItem() { Value = p, DisplayValue = p.ToString() }).ToList();
            ReloadItems(itemList);
        }

        public void ReloadItems(List<EnumItem> enumItems)
        {
            enumItems = enumItems ?? new List<EnumItem>();
            // Replaces every entry but leaves SelectedEnumItem as it was.
            Items.Clear();
            enumItems.ForEach(i => Items.Add(i));
        }

        public Control Instance
        {
            get { return this; }
        }

        public void SetValue(object currentValue, bool silent)
        {
            if (silent)
            {
                SelectedValueChanged -= EnumControl_SelectedValueChanged;
            }
            // If no item matches, both the stored item and the shown selection become null.
            var existingItem = ExistingItemOrNull(currentValue);
            SelectedEnumItem = existingItem;
            SelectedItem = existingItem;
            if (silent)
            {
                SelectedValueChanged += EnumControl_SelectedValueChanged;
            }
        }

        public void SetFocus()
        {
            Focus();
            UpdateValue();
        }

        private void Initialize(List<EnumItem> enumItems, TypeControlValueChanged changed)
        {
            ReloadItems(enumItems);
            DropDownStyle = ComboBoxStyle.DropDownList;
            Font = new Font("Segoe UI", 8.25f);
            ValueMember = nameof(EnumItem.Value);
            DisplayMember = nameof(EnumItem.DisplayValue);
            // Owner drawing is needed for the DrawItem handler below to grey out disabled entries;
            // each row is 20 pixels high.
            DrawMode = DrawMode.OwnerDrawFixed;
            ItemHeight = 20;
            SelectedItemChanged = changed;
            SelectedValueChanged += EnumControl_SelectedValueChanged;
            DrawItem += (s, e) =>
            {
                // Index -1 is raised when there is no item to paint, for example with no
                // selection.
                if (e.Index <= -1)
                {
                    return;
                }
                // Indexing EnumItems by e.Index matches Items because ReloadItems adds only
                // EnumItem objects.
                var item = EnumItems[e.Index];
                // A disabled combo or item is drawn in light grey, without the highlight
                // background or focus rectangle.
                var enabled = this.Enabled && item.Enabled;
                if (enabled)
                {
                    e.DrawBackground();
                }
                TextRenderer.DrawText(e.Graphics, item.DisplayValue, e.Font, e.Bounds.Location, enabled ? Color.Black : Color.LightGray);
                if (enabled)
                {
                    e.DrawFocusRectangle();
                }
            };
        }

        private void EnumControl_SelectedValueChanged(object sender, EventArgs e)
        {
            var item = SelectedItem as EnumItem;
            if (item == null)
            {
                return;
            }
            if (!item.Enabled)
            {
                // Resetting SelectedItem raises this event again. If the previous item exists it
                // is accepted and reported again; if not, the null item makes the handler return.
                SelectedItem = ExistingItemOrNull(SelectedEnumItem?.Value);
                return;
            }

            SelectedEnumItem = item;
            UpdateValue();
        }

        private void UpdateValue()
        {
            // Nothing is reported until some item has been accepted.
            if (SelectedEnumItem != null)
            {
                SelectedItemChanged?.Invoke(SelectedEnumItem.Value, false);
            }
        }

        private EnumItem ExistingItemOrNull(object value)
        {
            // Matching uses the item's Value.Equals, so a boxed int 1 matches 1 but not 1L, and an
            // item whose Value is null throws here.
            return EnumItems.FirstOrDefault(e => e.Value.Equals(value));
        }
    }

    public class EnumItem
    {
        public object Value { get; set; }

        public string DisplayValue { get; set; }

        /// <summary>
        /// Items are selectable unless this is set to false.
        /// </summary>
        public bool Enabled { get; set; } = true;
    }
}
