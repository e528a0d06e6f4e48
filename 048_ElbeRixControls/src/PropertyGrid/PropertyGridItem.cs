using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Controls.PropertyGrid
{
    /// <summary>
    /// Base of the property grid items: a named row without category, image or children whose
    /// editor comes from CreateControl.
    /// </summary>
    public abstract class PropertyGridItem : IPropertyGridItem
    {
        public virtual string Name { get; set; }

        public virtual string Category => null;

        public virtual Image Image => null;

        public virtual bool ShowName => true;

        public virtual bool ReadOnly { get; set; }

        public virtual bool FullWidth => false;

        public virtual bool IsValid { get; set; } = true;

        public virtual string ToolTipText => null;

        public abstract Control CreateControl();

        public virtual IAmazingPropertyGridAdapter SubAdapter { get; set; }

        public virtual IEnumerable<IPropertyGridItem> Children => null;
    }
}
