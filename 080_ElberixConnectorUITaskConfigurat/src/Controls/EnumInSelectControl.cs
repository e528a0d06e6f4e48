/*
 * Edits a string choice from a fixed list, as a single-choice drop-down or, for enum inputs, a
 * checklist; Bind fills both controls with the same values and shows one, and Export reads the one
 * that is visible.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Elberix.Connector.UI.TaskConfiguration.Controls
{
    /// <summary>
    /// The enum mode of VariableOrLiteralControl: one of the member's values, or with isEnumInput several
    /// of them (exported comma separated).
    /// </summary>
    public class EnumInSelectControl : UserControl
    {
        private readonly ComboBox comboBox = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly CheckedListBox listBox = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public EnumInSelectControl()
        {
            this.Controls.Add(this.comboBox);
            this.Controls.Add(this.listBox);
        }

        public void Bind(string[] availableValues, string[] selectedValues, Image enumImage, EventHandler changed, string memberName, bool isEnumInput)
        {
            this.AccessibleName = memberName;
            // A null selection or value list counts as empty.
            var selected = selectedValues ?? new string[0];
            this.comboBox.Visible = !isEnumInput;
            this.listBox.Visible = isEnumInput;
            this.comboBox.Items.Clear();
            this.listBox.Items.Clear();
            foreach (var value in availableValues ?? new string[0])
            {
                this.comboBox.Items.Add(value);
                // Each item starts ticked when it is among the selected values.
                this.listBox.Items.Add(value, selected.Contains(value));
            }
            this.comboBox.SelectedItem = selected.FirstOrDefault();
        }

        public string Export()
        {
            // The checklist joins its ticked values with commas, so A and C ticked give "A,C"; the
            // drop-down gives its item, or an empty string when none is chosen.
            return this.listBox.Visible
                ? string.Join(",", this.listBox.CheckedItems.Cast<string>())
                : this.comboBox.SelectedItem as string ?? string.Empty;
        }
    }
}
