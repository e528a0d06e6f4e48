/*
 * One grid row for an output parameter, built around an "Included" checkbox that mirrors the
 * parameter's Omitted flag. Records and tables also get "Select all" and "Deselect all" links that
 * change every child row. Tables also get a row-limit spinner that writes RowLimit. The checkbox
 * is created once in the constructor. CreateControl builds the row's panel on first call and
 * caches it. Whether the checkbox changes by a click or through SetOmitted, it writes Omitted back
 * and raises OmitStatusChanged, which the owning adapter forwards upward.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.UI.TaskConfiguration.Properties;

namespace Elberix.Connector.UI.ApiConnector.Controls.PropertyGrid
{
    class OutputParameterGridItem : PropertyGridItem
    {
        private readonly OutputParameterRuntimeValue outputParameter;
        /// <summary>
        /// Holds the panel made by the first CreateControl call, which every later call returns.
        /// </summary>
        private Control control;
        
        public event EventHandler<EventArgs> OmitStatusChanged;

        private readonly CheckBox cb;

        public OutputParameterGridItem(OutputParameterRuntimeValue outputParameter)
        {
            this.outputParameter = outputParameter;

            cb = new CheckBox
            {
                Checked = !this.outputParameter.Omitted,
                Text = "Included",
                AutoSize = true,
                TextAlign = ContentAlignment.MiddleLeft,
                Dock = DockStyle.Left,
                Padding = new Padding(0, 3, 0, 0)
            };

            // CheckStateChanged fires only on a real change, so SetOmitted with the current value
            // raises no event.
            cb.CheckStateChanged += (sender, args) =>
            {
                this.outputParameter.Omitted = !cb.Checked;
                OmitStatusChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        /// <summary>
        /// Sets the flag first and then the checkbox. If the box changes, its handler writes the
        /// same value again and raises OmitStatusChanged.
        /// </summary>
        public void SetOmitted(bool isOmitted)
        {
            outputParameter.Omitted = isOmitted;
            cb.Checked = !outputParameter.Omitted;
        }

        /// <summary>
        /// A panel 1 pixel wide with 3 pixels of padding above and below. Its grey fill shows as a
        /// thin vertical divider a little shorter than the row.
        /// </summary>
        private Panel GetSeparatorPanel()
        {
            var panel = new Panel
            {
                Padding = new Padding(0, 3, 0, 3),
                Dock = DockStyle.Left,
                Width = 1
            };
            
            var innerPanel = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.LightGray
            };
            
            panel.Controls.Add(innerPanel);
            return panel;
        }

        /// <summary>
        /// Needs SubAdapter to be set, which the output adapter does only for record and table
        /// rows. Reading its AllItems loads the child rows if they are not loaded yet.
        /// </summary>
        private void AddIncludeExcludeControls(Control.ControlCollection controlCollection)
        {
            var selectAll = new LinkLabel
            {
                Text = "Select all",
                LinkBehavior = LinkBehavior.HoverUnderline,
                Dock = DockStyle.Left,
                TextAlign = ContentAlignment.MiddleLeft,
                Width = 53
            };
            selectAll.LinkClicked += (sender, args) =>
            {
                // Each child's SetOmitted raises that child's own event, so the adapter chain
                // reports every change made here.
                foreach (var child in SubAdapter.AllItems.OfType<OutputParameterGridItem>())
                    child.SetOmitted(false);
            };

            var selectNone = new LinkLabel
            {
                Text = "Deselect all",
                LinkBehavior = LinkBehavior.HoverUnderline,
                Dock = DockStyle.Left,
                TextAlign = ContentAlignment.MiddleLeft,
                Width = 65
            };
            selectNone.LinkClicked += (sender, args) =>
            {
                foreach (var child in SubAdapter.AllItems.OfType<OutputParameterGridItem>())
                    child.SetOmitted(true);
            };
            
            // Controls docked left are laid out in the reverse of the order they are added. A
            // record row therefore reads: checkbox, divider, Select all, divider, Deselect all.
            controlCollection.Add(selectNone);
            controlCollection.Add(GetSeparatorPanel());
            controlCollection.Add(selectAll);
            controlCollection.Add(GetSeparatorPanel());
        }

        public override Control CreateControl()
        {
            if (control != null)
                return control;
            
            var panel = new Panel
            {
                Height = 21,
                Padding = new Padding(3, 0, 0, 0)
            };

            switch (outputParameter.OutputParameter.Type)
            {
                case VariableType.Record:
                    AddIncludeExcludeControls(panel.Controls);
                    panel.Controls.Add(cb);
                    control = panel;
                    break;
                case VariableType.Table:
                    // The table row gives the checkbox a fixed width of 50 to make room for the
                    // extra row-limit controls.
                    cb.Width = 50;
                    
                    var p = new Panel { Dock = DockStyle.Left, Padding = new Padding(2)};
    
                    // Minimum and Maximum are set before Value in the initializer. The default
                    // Maximum is 100, so a stored limit such as 500 would be rejected if Value
                    // came first. Math.Max shows a negative RowLimit as 0.
                    var nud = new NumericUpDown
                    {
                        Minimum = 0,
                        Maximum = int.MaxValue,
                        Increment = 10,
                        Dock = DockStyle.Left,
                        Width = 60,
                        Value = Math.Max(0, outputParameter.RowLimit),
                    };
                    // The cast cannot overflow because Maximum is int.MaxValue. The change goes
                    // straight into the parameter and raises no event.
                    nud.ValueChanged += (sender, args) => outputParameter.RowLimit = (int)nud.Value;
                    p.Controls.Add(nud);
                    // The wrapper is 65 pixels wide, 5 more than the spinner, to fit its 2-pixel
                    // padding on each side.
                    p.Width = nud.Width + 5;
    
                    var l = new Label
                    {
                        Text = "Row limit (0 = no limit):", 
                        Dock = DockStyle.Left, 
                        AutoSize = false, 
                        TextAlign = ContentAlignment.MiddleLeft, 
                        Width = 140
                    };
                    
                    // Read left to right, the table row is: checkbox, divider, row-limit label,
                    // spinner, then the Select all and Deselect all links with their dividers.
                    AddIncludeExcludeControls(panel.Controls);
                    panel.Controls.Add(p);
                    panel.Controls.Add(l);
                    panel.Controls.Add(GetSeparatorPanel());
                    panel.Controls.Add(cb);
                    
                    control = panel;
                    break;
                // Scalar rows show only the checkbox.
                default:
                    panel.Controls.Add(cb);
                    control = panel;
                    break;
            }

            return control;
        }

        /// <summary>
        /// Picks the row icon from the parameter type. Any type other than Record, Table or Scalar
        /// gets no icon.
        /// </summary>
        public override Image Image
        {
            get
            {
                switch (outputParameter.OutputParameter.Type)
                {
                    case VariableType.Record:
                        return Resources.record;
                    case VariableType.Table:
                        return Resources.application_view_columns;
                    case VariableType.Scalar:
                        return Resources.bullet_blue;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Shows the name with the display name in brackets when they differ. For example, Name
        /// "cust_id" with DisplayName "Customer" gives "cust_id (Customer)". A blank display name,
        /// or one equal to Name, shows Name alone.
        /// </summary>
        public override string Name
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(outputParameter.OutputParameter.DisplayName))
                {
                    if (outputParameter.OutputParameter.DisplayName == outputParameter.OutputParameter.Name)
                        return outputParameter.OutputParameter.Name;

                    return $"{outputParameter.OutputParameter.Name} ({outputParameter.OutputParameter.DisplayName})";
                }

                return outputParameter.OutputParameter.Name;
            }
        }

        public override bool FullWidth => false;
    }
}
