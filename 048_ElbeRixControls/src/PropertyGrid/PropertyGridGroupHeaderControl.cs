using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Controls.PropertyGrid
{
    /// <summary>
    /// The header row the property grid puts above the items of one category.
    /// </summary>
    public class PropertyGridGroupHeaderControl : UserControl
    {
        private readonly Label label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };

        public PropertyGridGroupHeaderControl()
        {
            Height = 22;
            BackColor = Color.FromArgb(240, 240, 240);
            label.Font = new Font(Font, FontStyle.Bold);
            Controls.Add(label);
        }

        public string LabelText
        {
            get => label.Text;
            set => label.Text = value;
        }

        public int IndentationLevel { get; set; }
    }
}
