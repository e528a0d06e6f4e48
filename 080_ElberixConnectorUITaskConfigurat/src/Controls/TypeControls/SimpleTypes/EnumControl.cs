/*
 * Drop-down list of EnumItem entries, each with a value, a display text and an enabled flag. Items
 * are owner-drawn so disabled entries look grey, and choosing one is undone by reselecting the
 * last accepted item kept in SelectedEnumItem. Each accepted choice and each SetFocus call reports
 * that item's value through SelectedItemChanged, and SetValue selects the matching item,
 * optionally without a report.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Controls.White;

namespace Elberix.Connector.UI.TaskConfiguration.Controls.TypeControls.SimpleTypes
{
    public class EnumControl : WhiteComboBox, ITypeControl
    {
        public EnumItem SelectedEnumItem { get; private set; }
        public TypeControlValueChanged SelectedItemChanged { get; set; }
        private List<EnumItem> EnumItems => Items.OfType<EnumItem>().ToList();

        public EnumControl()
        {
            Initialize(new List<EnumItem>(), null);
        }

        public EnumControl(List<EnumItem> enumItems, TypeControlValueChanged changed)
        {
            enumItems = enumItems ?? new List<EnumItem>();
            Initialize(enumItems, changed);
        }

        public EnumControl(Dictionary<object, string> enumValues, TypeControlValueChanged changed)
        {
            var enumItems = enumValues?.Select(p => new EnumItem { Value = p.Key, DisplayValue = p.Value }).ToList() ?? new List<EnumItem>();
            Initialize(enumItems, changed);
        }

        /// <summary>
        /// Reload items in dropdown
        /// </summary>
        /// <param name="items"></param>
        public void ReloadItems(List<object> items)
        {
            // Each raw object becomes its own value, with ToString as its display text. A null
            // list clears the items through the other overload.
            var enumItems = items?.Select(p => new EnumItem { Value = p, DisplayValue = p.ToString() }).ToList();
            ReloadItems(enumItems);
        }

        /// <summary>
        /// Reload items in dropdown
        /// </summary>
        /// <param name="enumItems"></param>
        public void ReloadItems(List<EnumItem> enumItems)
        {
            // SelectedEnumItem is not changed here, so it can still refer to an item that is no
            // longer in the list.
            enumItems = enumItems ?? new List<EnumItem>();
            Items.Clear();
            enumItems.ForEach(i => Items.Add(i));
        }

        public Control Instance => this;

        public void SetValue(object currentValue, bool silent)
        {
            if (silent)
            {
                this.SelectedValueChanged -= this.EnumControl_SelectedValueChanged;
            }

            // When no item matches, both the selection and SelectedEnumItem become null.
            var enumValue = this.ExistingItemOrNull(currentValue);

            SelectedEnumItem = enumValue;
            SelectedItem = enumValue;

            if (silent)
            {
                this.SelectedValueChanged += this.EnumControl_SelectedValueChanged;
            }
        }

        public void SetFocus()
        {
            Focus();
            UpdateValue();
        }

        /// <summary>
        /// Initialize the control
        /// </summary>
        /// <param name="enumItems"></param>
        private void Initialize(List<EnumItem> enumItems, TypeControlValueChanged changed)
        {
            ReloadItems(enumItems);
            DropDownStyle = ComboBoxStyle.DropDownList;
            Font = new Font("Segoe UI", 8.25f);
            ValueMember = nameof(EnumItem.Value);
            DisplayMember = nameof(EnumItem.DisplayValue);
            DrawMode = DrawMode.OwnerDrawFixed;
            ItemHeight = 20;
            SelectedItemChanged = changed;
            SelectedValueChanged += EnumControl_SelectedValueChanged;
            DrawItem += (s, e) =>
            {
                // Index is -1 when there is no item to draw, such as an empty selection in the
                // closed box.
                if (e.Index <= -1)
                {
                    return;
                }

                var item = EnumItems[e.Index];
                // An item is greyed when either the item or the whole control is disabled, and
                // greyed items get no selection background or focus rectangle.
                var isEnabled = Enabled && item.Enabled;

                if (isEnabled)
                {
                    e.DrawBackground();
                }

                TextRenderer.DrawText(e.Graphics, item.DisplayValue, e.Font, e.Bounds.Location, isEnabled ? Color.Black : Color.LightGray);

                if (isEnabled)
                {
                    e.DrawFocusRectangle();
                }
            };
        }

        private void EnumControl_SelectedValueChanged(object sender, EventArgs e)
        {
            if (!(SelectedItem is EnumItem item))
            {
                return;
            }

            // Reselecting the last accepted item raises this handler again, which reports that
            // same value once more. If nothing was accepted yet, the lookup of null finds no item,
            // the selection is cleared, and the re-entered handler returns at the type check.
            if (!item.Enabled)
            {
                SelectedItem = ExistingItemOrNull(SelectedEnumItem?.Value);
                return;
            }

            SelectedEnumItem = item;
            UpdateValue();
        }

        private void UpdateValue()
        {
            if (SelectedEnumItem != null)
            {
                SelectedItemChanged?.Invoke(SelectedEnumItem.Value, false);
            }
        }

        private EnumItem ExistingItemOrNull(object value)
        {
            // Matching uses the item value's Equals, so only values of the same type match: an int
            // 1 does not match an enum member whose number is 1.
            return EnumItems.FirstOrDefault(e => e.Value.Equals(value));
        }
    }
}
