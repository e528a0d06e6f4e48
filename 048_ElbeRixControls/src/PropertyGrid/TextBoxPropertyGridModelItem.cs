/*
 * Supplies a property-grid item edited through a text box container, with the text kept in
 * TextValue. Each CreateControl call builds a new control that is disabled when ReadOnly is set.
 * Every edit copies the text back into TextValue and raises ValueChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Controls.TextBoxControls;
using ElbeRix.Controls.Variable;

namespace ElbeRix.Controls.PropertyGrid
{
    public class TextBoxPropertyGridModelItem : PropertyGridItem
    {
        public bool Required { get; set; }
        public string TextValue { get; set; }
        public override Control CreateControl()
        {
            var control = new TextBoxContainer();
            control.TextBox.Text = TextValue;
            control.TextBox.Font = new Font("Segoe UI", 8.25f);
            control.Enabled = !ReadOnly;
            var backcolor = ReadOnly ? Color.FromArgb(240, 240, 240) : Color.White;
            // Required with empty text shows light coral, otherwise grey when read-only or white;
            // the handler below recomputes this on every keystroke.
            control.BackColor = Required && string.IsNullOrEmpty(control.TextBox.Text) ? Color.LightCoral : backcolor;
            control.TextBox.TextChanged += (a, c) =>
            {
                control.BackColor = Required && string.IsNullOrEmpty(control.TextBox.Text) ? Color.LightCoral : backcolor;
                TextValue = control.TextBox.Text;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            };
            return control;
        }

        public event EventHandler ValueChanged;
    }
}
