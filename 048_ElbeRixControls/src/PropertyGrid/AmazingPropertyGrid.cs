using ElbeRix.Controls.TypeControls;
using ElbeRix.Controls.TypeControls.SimpleTypes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.White;

namespace ElbeRix.Controls.PropertyGrid
{
    /// <summary>
    /// Property Grid for AmazingPropertyGrid
    /// </summary>
    public class AmazingPropertyGrid : FlowLayoutPanel
    {
        private int RowWidth;   //Width for scroll-purpose

        /// <summary>
        /// Event thrown when grid is changed
        /// </summary>
        public event EventHandler<object> PropertyChanged;

        /// <summary>
        /// Gets or sets the minimum width of the label column.
        /// </summary>
        public int MinLabelWidth { get; set; } = 90;

        /// <summary>
        /// Initializes a new instance of the <see cref="AmazingPropertyGrid"/> class.
        /// </summary>
        public AmazingPropertyGrid()
        {
            AutoScroll = true;
            VerticalScroll.Visible = true;  //when false- bad things happen
            BorderStyle = BorderStyle.FixedSingle;
            this.FlowDirection = FlowDirection.TopDown;
            this.WrapContents = false;
        }

        /// <summary>
        /// Gets or sets the value to sort grid-rows by
        /// </summary>
        [Browsable(false)]
        public System.Collections.Generic.IComparer<string> CategoryComparer {get; set; }

        /// <summary>
        /// Updates the image for item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="image">The image.</param>
        public void UpdateImageForItem(IPropertyGridItem item, Image image)
        {
            PropertyGridRowControl control =
                Controls.OfType<PropertyGridRowControl>().FirstOrDefault(c => c.Item == item);
            if (control != null)
            {
                control.Image = image;
            }
        }

        /// <summary>
        /// Updates the tool tip for item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="tooltip">The tooltip.</param>
        public void UpdateTooltipForItem(IPropertyGridItem item, string tooltip)
        {
            PropertyGridRowControl control =
                Controls.OfType<PropertyGridRowControl>().FirstOrDefault(c => c.Item == item);
            if (control != null)
            {
                control.ToolTipText = tooltip;
            }
        }

        /// <summary>
        /// Updates the Enabledness For Item- enabled/disabled
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="enabled">The enabled/not-enabled.</param>
        public void UpdateEnablednessForItem(IPropertyGridItem item, bool enabled)
        {
            PropertyGridRowControl control =
                Controls.OfType<PropertyGridRowControl>().FirstOrDefault(c => c.Item == item);
            if (control != null)
            {
                control.Enabled = enabled;
            }
        }

        /// <summary>
        /// Invokes the PropertyChanged event
        /// </summary>
        /// <param name="item">The item.</param>
        public void OnPropertyChanged(IPropertyGridItem item)
        {
            PropertyChanged?.Invoke(this, item);
        }

        /// <summary>
        /// Set the width of label-column
        /// </summary>
        /// <param name="width">The width.</param>
        public void SetLabelColumnWidth(int width)
        {
            // A width of zero is ignored. This leaves the current label widths unchanged.
            if (width != 0)
            {
                foreach (PropertyGridRowControl c in Controls.OfType<PropertyGridRowControl>())
                {
                    // Full-width items get a label width of zero so their editor takes the whole
                    // row.
                    c.SetLabelWidth(c.Item.FullWidth == true ? 0 : width);
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Items are added or removed 
        /// </summary>
        /// <param name="row">The row.</param>
        internal void ToggleChildRowsVisible(PropertyGridRowControl row)
        {
            SuspendLayout();

            if (row.IsExpanded)
            {
                // IndexOf gives this row's current position, so the children land directly under
                // it even when earlier rows have already been expanded.
                int row2 = Controls.IndexOf(row);
                // Child rows are inserted right after the expanded row, one indentation level
                // deeper. A sub-adapter's items take precedence over Children when both exist.
                AddRows(row.Item.SubAdapter?.AllItems ?? row.Item.Children, row.IndentationLevel + 1, row2 + 1, row.LabelWidth, true);
                // The whole label column is re-applied with the width worked out at load time, so
                // inserted sub-rows line up with the top-level rows instead of keeping their own
                // width.
                SetLabelColumnWidth(RowWidth); //due to sub-row-margining
            }
            else
            {
                int row2 = Controls.IndexOf(row) + 1;
                // Removes the rows that follow the collapsed row while they are indented deeper
                // than it, so nested sub-rows go too. Removal stops at the first row (or header)
                // at the same or a shallower level, which keeps sibling rows in place.
                while (Controls.Count > row2 && IndentationLevel(row2) > row.IndentationLevel)
                {
                    Controls.RemoveAt(row2);
                }
            }

            ResumeLayout();
        }

        /// <summary>
        /// Sets the width of each child (scroll-purpose)
        /// </summary>
        /// <param name="levent">The <see cref="LayoutEventArgs"/> instance containing the event data.</param>
        [System.Diagnostics.DebuggerStepThrough]
        protected override void OnLayout(LayoutEventArgs levent)
        {
            // Every child is stretched to the client width before the base layout runs. A top-down
            // flow panel with WrapContents off gives each row a width of its own, so this keeps
            // rows aligned to the visible area.
            foreach (Control control in Controls.Cast<Control>())
            {
                control.Width = ClientSize.Width;
            }

            base.OnLayout(levent);
        }

        /// <summary>
        /// Gets a row-control at index
        /// </summary>
        /// <param name="index"></param>
        /// <returns>PropertyGridRowControl at Controls[index]</returns>
        private PropertyGridRowControl RowControlAt(int index) => (PropertyGridRowControl)Controls[index];

        /// <summary>
        /// get the "margin-level" for the specified row
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private int IndentationLevel(int row)
        {
            return (Controls[row] as PropertyGridRowControl)?.IndentationLevel ?? (Controls[row] as PropertyGridGroupHeaderControl)?.IndentationLevel ?? 0;
        }

        /// <summary>
        /// Gets the direction of flow in grid
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected new FlowDirection FlowDirection
        {
            get => base.FlowDirection;
            set => base.FlowDirection = value;
        }

        private IAmazingPropertyGridAdapter adapter;
        /// <summary>
        /// Gets or sets the property grid adapter.
        /// </summary>
        public IAmazingPropertyGridAdapter PropertyGridAdapter {
            get => adapter;
            set {
                adapter = value;
                if (value != null)
                {
                    // A handler is added every time an adapter is assigned and is never removed.
                    // The grid re-raises the adapter's change and repaints, with the adapter's
                    // sender (the item) passed through, not the grid.
                    value.PropertyChanged += (s, e) =>
                    {
                        PropertyChanged?.Invoke(s, e);
                        Refresh();
                    };
                }
                // The grid is rebuilt even when the adapter is set to null, which leaves an empty
                // panel.
                ReloadData();
            }
        }

        /// <summary>
        /// reload the view
        /// </summary>
        private void ReloadData()
        {
            // Focus handlers are detached before Controls.Clear, since they can only be found
            // while the old rows are still children.
            DetachFocusEventToControls();


            Controls.Clear();
            Refresh();

            if (adapter == null) return;
            string prevCategory = "";
            int maxWidth = MinLabelWidth;
            bool isFirst = true;
            SuspendLayout();
            // Items are sorted by category so that each category header is created only once.
            // OrderBy is stable, so items keep the adapter's order within a category. A null
            // CategoryComparer falls back to the default string comparer.
            List<IPropertyGridItem> items = adapter.AllItems.OrderBy(i => i.Category, CategoryComparer).ToList();
            // This is computed once over the top-level items and passed to every row, so all rows
            // reserve the same expander space.
            bool anyExpandables = items.Any(i => (i.Children != null && i.Children.Any()) || i.SubAdapter != null);
            foreach (IPropertyGridItem item in items)
            {
                // Items with a null or empty category get no header. A header is emitted only when
                // the category differs from the one before it, and the first header is emitted
                // because prevCategory starts empty.
                if (item.Category != prevCategory && !String.IsNullOrEmpty(item.Category))
                {
                    // create group header
                    PropertyGridGroupHeaderControl group =
                        new PropertyGridGroupHeaderControl()
                        {
                            LabelText = item.Category,
                            Width = ClientSize.Width,
                            Dock = DockStyle.Fill
                        };
                    Controls.Add(group);                  
                    prevCategory = item.Category;
                    group.Margin = new Padding(0);
                }
                
                PropertyGridRowControl row = CreateRowControl(item, 0, anyExpandables);
                // Only the first row gets an explicit width. The later rows dock to the top
                // instead.
                if (isFirst == true)
                {
                    row.Width = ClientSize.Width;   //for scroll purpose
                    isFirst = false;
                }
                else
                {
                    row.Dock = DockStyle.Top;
                    if (row.EditorControl != null)
                        row.EditorControl.Height = (item as ControlPropertyGridItem)?.Height ?? row.EditorControl.Height;
                }
                row.Margin = new Padding(0,0,0,0);
                
                Controls.Add(row);
                SetFlowBreak(row, false);
                maxWidth = Math.Max(maxWidth, row.OptimalLabelAreaWidth);
                // Expansion state is set after the row has been added, taking the sub-adapter's
                // stored IsExpanded value.
                row.IsExpanded = item.SubAdapter?.IsExpanded ?? false;
            }

            AttachDelegatesToAllControls();

            ResumeLayout();
            // Adds 8 pixels of padding to the widest label. AddRows subtracts these 8 again, so
            // for example a 120-pixel label gives RowWidth 128, and child rows are set to 128 - 8
            // = 120.
            maxWidth += 8;
            RowWidth = maxWidth;
            // This runs after ResumeLayout so that rows measured during the loop all receive the
            // final width.
            SetLabelColumnWidth(maxWidth);
            

        }

        /// <summary>
        /// Détache un événement qui se déclenche lorsqu'un contrôle récupère le focus
        /// Remarque : 'main' n'arrive pas à le focus 
        /// </summary>
        private void DetachFocusEventToControls()
        {
            ApplyActionToChildControls(DetachDelegatesToSpecificControl);
        }

        /// <summary>
        /// Attache un événement qui se déclenche lorsqu'un contrôle récupère le focus
        /// Remarque : 'main' n'arrive pas à le focus 
        /// </summary>
        private void AttachDelegatesToAllControls()
        {
            ApplyActionToChildControls(AttachDelegatesToSpecificControl);
        }

        /// <summary>
        /// Exécuter une action sur les contrôles enfants
        /// </summary>
        /// <param name="action">Action à exécuter</param>
        private void ApplyActionToChildControls(Action<Control> action)
        {
            foreach (Control control in Controls)
            {
                if (control is PropertyGridRowControl)
                {
                    if (((PropertyGridRowControl)control).EditorControl == null)
                    {
                        continue;
                    }

                    action(((PropertyGridRowControl)control).EditorControl);
                    // Delegates are also attached to each editor's direct children. For a
                    // StringControl, its inner textBox is hooked instead of the wrapper. Only one
                    // level of nesting is visited.
                    foreach (Control disassembled in ((PropertyGridRowControl)control).EditorControl.Controls)
                    {
                        if (disassembled is StringControl)
                        {
                            if (((StringControl)disassembled).textBox != null)
                            {
                                action(((StringControl)disassembled).textBox);
                            }
                        }
                        else
                        {
                            action(disassembled);
                        }
                    }
                }
                // Row controls themselves are hooked as well. Group headers are skipped because
                // they carry no editor.
                if (!(control is PropertyGridGroupHeaderControl))
                {
                    action(control);
                }
            }

            
        }

        /// <summary>
        /// Attache un événement à un contrôle
        /// </summary>
        /// <param name="control">Control donnée</param>
        private void AttachDelegatesToSpecificControl(Control control)
        {
            control.LostFocus += Control_LostFocus;
            control.GotFocus += Control_GotFocus;
            control.PreviewKeyDown += Control_PreviewKeyDown;
        }

        /// <summary>
        /// Détach un événement à un contrôle
        /// </summary>
        /// <param name="control">Control donnée</param>
        private void DetachDelegatesToSpecificControl(Control control)
        {
            control.LostFocus -= Control_LostFocus;
            control.GotFocus -= Control_GotFocus;
            control.PreviewKeyDown -= Control_PreviewKeyDown;
        }

        /// <summary>
        /// Défini quel est le dernier contrôle à qui on a donnée le focus
        /// </summary>
        /// <param name="sender">Contrôle donnée</param>
        /// <param name="e">Argument evenement</param>
        private void Control_LostFocus(object sender, EventArgs e)
        {
            if (!(sender is PropertyGridGroupHeaderControl))
            {
                ToggleControlFocusIndication(sender, false);
            }
        }

        /// <summary>
        /// Défini quel controls a récupéré le focus
        /// </summary>
        /// <param name="sender">Contrôle donnée</param>
        /// <param name="e">Argument evenement</param>
        private void Control_GotFocus(object sender, EventArgs e)
        {
            ToggleControlFocusIndication(sender, true);
        }

        /// <summary>
        /// Defini les propriété de la classe PropertyGridRowControl en fonction du focus sur un controle particulier
        /// Remarque : 'SupportingControl' doit être lié à son controle 'principal'
        ///            ex: 'CaseRecordXmlPath--SupportingControl' contrôle est lié (voir DataMapperValueControlResolver.cs) au 'CaseRecordXmlPath' 
        /// </summary>
        /// <param name="sender">Control</param>
        /// <param name="isFocused">Défini s'il a le focus, false sinon</param>
        public void ToggleControlFocusIndication(object sender, bool isFocused)
        {
            // Get all controls that a non-group.
           IEnumerable<PropertyGridRowControl> controls = Controls.OfType<PropertyGridRowControl>();

            // La récupérer une map d'un control en fonction du control donnée en paramètre entrée
            PropertyGridRowControl foundControl = 
                controls.FirstOrDefault(m => m.EditorControl != null && m.EditorControl.Contains((Control)sender)) ?? //By direct editor-control
                controls.FirstOrDefault(m => m.EditorControl != null && m.EditorControl.ContainsFocus) ?? //By sub-editor-control
                controls.FirstOrDefault(m => m.EditorControl != null && m.ContainsFocus); //By direct row-control. Only when loosing focus(sender might be raw Control)
            // When focus is gained, the found row is marked first and every other marked row is
            // then cleared, so at most one row stays highlighted. When focus is lost, or no row is
            // found, all highlights are cleared.
            if (foundControl != null && isFocused)
            {
                foundControl.IsFocused = isFocused;

                // Tous les contrôles est remise à false avant de changer la valeur des contrôles qui eux ont le focus
                // Exception: le contrôle qui a perdu le focus, mais qui a le focus sur un autre contrôle, reste à true
                IEnumerable<PropertyGridRowControl> otherControlsWithFocus = controls.Where(m => m.IsFocused && m != foundControl);
                foreach (PropertyGridRowControl _item in otherControlsWithFocus)
                {
                    _item.IsFocused = false;
                }
            }
            else
            {
                // Tous les contrôles est remise à false
                IEnumerable<PropertyGridRowControl> controlsFocused = controls.Where(m => m.IsFocused);
                foreach (PropertyGridRowControl _item in controlsFocused)
                {
                    _item.IsFocused = false;
                }
            }
            
        }
        /// <summary>
        /// Évènement 'KeyDown', enleve/montre la liste déroulante de la comboBox
        /// </summary>
        /// <param name="sender">Control</param>
        /// <param name="e">Arguments de l'événement</param>
        private void Control_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Down && sender is WhiteComboBox)
            {
                ((WhiteComboBox)sender).ToggleDropDown();
            }
        }
        
        /// <summary>
        /// Add a grid-row at position with "margin"
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="level">The level.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="labelAreaWidth">Width of the label area.</param>
        /// <param name="anyExpandables">if set to <c>true</c> [any expandables].</param>
        private void AddRows(IEnumerable<IPropertyGridItem> items, int level, int startIndex, int labelAreaWidth, bool anyExpandables)
        {
            // prevCategory starts as null, so a header is always added before the first child,
            // even when the category is empty or null. This differs from ReloadData.
            string prevCategory = null;
            foreach (IPropertyGridItem item in items)
            {
                if (item.Category != prevCategory)
                {
                    // create group header
                    PropertyGridGroupHeaderControl group =
                        new PropertyGridGroupHeaderControl()
                        {
                            LabelText = item.Category,
                            Width = ClientSize.Width,
                            Dock = DockStyle.Fill,
                            IndentationLevel = level
                        };
                    Controls.Add(group);                 
                    group.Margin = new Padding(0,0,0,0);
                    prevCategory = item.Category;
                    SetFlowBreak(group, false);
                    // The header is added at the end and then moved to startIndex. Incrementing
                    // startIndex keeps the inserted items in the same order as the source.
                    Controls.SetChildIndex(group, startIndex++);
                }

                PropertyGridRowControl row = CreateRowControl(item, level, anyExpandables);
                row.Dock = DockStyle.Top;
                row.Margin = new Padding(0,0,0,0);
                if (row.EditorControl != null)
                    row.EditorControl.Height = item is ControlPropertyGridItem ? (item as ControlPropertyGridItem).Height  : row.EditorControl.Height;         
                // Subtracting 8 undoes the padding added in ReloadData, because labelAreaWidth is
                // the parent's LabelWidth.
                row.SetLabelWidth(item.FullWidth == true ? 0 : labelAreaWidth - 8);
                Controls.Add(row);
                Controls.SetChildIndex(row, startIndex++);
                SetFlowBreak(row, false);
            }
        }

        /// <summary>
        /// Create actual grid-row
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="indentationLevel">The indentation level.</param>
        /// <param name="anyExpandables">if set to <c>true</c> [any expandables].</param>
        /// <returns></returns>
        private PropertyGridRowControl CreateRowControl(IPropertyGridItem item, int indentationLevel, bool anyExpandables)
        {
            return
                new PropertyGridRowControl(this)
                {
                    Item = item,
                    LabelText = item.ShowName ? item.Name : "",
                    EditorControl = item.CreateControl(),
                    IsExpandable = (item.Children != null && item.Children.Any()) || (item.SubAdapter != null && item.SubAdapter.CanExpand == true),
                    HasExpandableSiblings = anyExpandables,
                    Image = item.Image,
                    IndentationLevel = indentationLevel,
                    ToolTipText = item.ToolTipText,
                };
        }
    }
    /// <summary>
    /// A grid item that hosts a pre-built control. CreateControl returns the same instance every
    /// time it is called, and Height overrides the editor's height when rows are built.
    /// </summary>
    internal class ControlPropertyGridItem : PropertyGridItem
    {
        private readonly Control control;
        public int Height { get; set; }

        public ControlPropertyGridItem(Control ctrl)
        {
            this.control = ctrl;
        }
        public override Control CreateControl()
        {
            return control;
        }
    }
}
