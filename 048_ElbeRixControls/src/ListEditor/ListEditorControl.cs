using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace ElbeRix.Controls.ListEditor
{
    /// <summary>
    /// This class is a control that manages a List of Controls
    /// The single controls can be added or removed dynamically 
    /// with a + and - Button on the left side of them
    /// 
    /// The List of Controls can be accessed via the Controls Property
    /// </summary>
    public class ListEditorControl : Panel
    {
        /// <summary>
        /// Copied onto each row only when CreateRowControl creates it, so changing it later does
        /// not affect rows that already exist.
        /// </summary>
        public bool HideAddRemoveButtons { get; set; }
        //A member that indicates the padding in this ListEditorControl 
        const int CONTROL_PADDING = 3;

        /// <summary>
        /// Initializes a new instance of the ListEditorControl
        /// and initializes the border settings
        /// </summary>
        public ListEditorControl()
        {
            InitializeComponent();
            Border = false;
            BorderColor = Color.Black;
        }

        /// <summary>
        /// Overrides the default OnPaint method to draw a rectangular border
        /// </summary>
        /// <param name="e">The PaintEventArgs</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // draw background backcolor
            using (SolidBrush brush = new SolidBrush(BackColor))
            {
                // Only the DisplayRectangle is filled with BackColor; the border below is then
                // drawn over the outermost pixels.
                e.Graphics.FillRectangle(brush, this.DisplayRectangle);
            }

            if (Border)
            {
                using (Pen pen = new Pen(BorderColor, 1f))
                {
                    // A 1px pen draws one pixel right of and below the given rectangle, so Width -
                    // 1 and Height - 1 keep the border inside: at 309x23 it runs from (0,0) to
                    // (308,22).
                    e.Graphics.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
                }
            }

            // In the designer only, the type name is drawn faintly (alpha 80) in the top left
            // corner so that an empty control is still visible.
            if (this.DesignMode)
            {
                using (Font font = new Font(this.Font.SystemFontName, 8f))
                using (var brush = new SolidBrush(Color.FromArgb(80, Color.Black)))
                {
                    e.Graphics.DrawString(this.GetType().FullName, font, brush, 0f, 0f);
                }
            }
        }
        
        /// <summary>
        /// An event that is triggered when the RulesChanged
        /// </summary>
        public event EventHandler RulesChanged;
        
        /// <summary>
        /// The method that is called, when a RulesChanged event has been fired
        /// </summary>
        /// <param name="sender">The dispatching object</param>
        /// <param name="args">The EventArgs</param>
        protected void OnRulesChanged(object sender, EventArgs args)
        {
            // is there a subscriber?
            if (RulesChanged != null)
            {
                // fire the OnRulesChanged event
                RulesChanged(sender, args);
            }
        }

        public bool Border { get; set; }
        public Color BorderColor { get; set; }

        /// <summary>
        /// This methods controls the "manual" layout 
        /// of the controls in the this panel
        /// </summary>
        protected void DoLayout()
        {
            // asume, that the clientarea starts at x=3, y=3 with it's content and
            // extends to the bottom right
            int nextControlTop = ListEditorControl.CONTROL_PADDING + (Border ? 1 : 0);

            // get all ruleContentControl from this Panel
            foreach (Object entry in this.Controls)
            {
                // Every child must be a ListEditorRowControl; OnControlAdded wraps other controls
                // in a row before it calls DoLayout.
                if((entry is ListEditorRowControl) == false)
                {
                    throw new Exception("Wrong control type in Controls collection");
                }

                ListEditorRowControl ruleContentControl = entry as ListEditorRowControl;
                
                ruleContentControl.Top = nextControlTop;

                // same as the Parent
                ruleContentControl.Left = ListEditorControl.CONTROL_PADDING + (Border ? 1 : 0);

                // same as the Parent but minus 3px on each side
                ruleContentControl.Width = ClientSize.Width - ((ListEditorControl.CONTROL_PADDING * 2) + (Border ? 1 : 0));
                
                // Rows are anchored left and right so they keep the panel's width on later resizes
                // without another DoLayout.
                ruleContentControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                // Rows are stacked with a 3px gap, and the final nextControlTop becomes the panel
                // height. Without a border, two 23px rows get Top 3 and 29, and the height is 55;
                // with a border they get 4 and 30, and the height is 57. With no rows the height
                // is 3, or 5 with a border.
                nextControlTop += ruleContentControl.Height + ListEditorControl.CONTROL_PADDING;
            }

            // set the new height
            Size = new Size(Width, nextControlTop + (Border ? 1 : 0));
        }
       
        /// <summary>
        /// An event that is invoked when a AddButton on a row in this ListEditorControl is clicked
        /// </summary>
        [Description("An event that is invoked when a AddButton on a row in this ListEditorControl is clicked")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler<AddButtonClickEventArgs> AddButtonClick;

        /// <summary>
        /// An event that is invoked when a RemoveButton on a row in this ListEditorControl is clicked
        /// </summary>
        [Description("An event that is invoked when a RemoveButton on a row in this ListEditorControl is clicked")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler<RemoveButtonClickEventArgs> RemoveButtonClick;

        /// <summary>
        /// Adds a Control to the Panel will trigger a redesign
        /// </summary>
        /// <param name="e">The ControlEventArgs</param>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            // is the control not a RuleContentControl
            if (e.Control is ListEditorRowControl == false)
            {
                // A control that is not a row is removed from this panel and re-added inside a new
                // row, and then all rows are laid out again.
                ListEditorRowControl rowControl = CreateRowControl(e.Control);

                rowControl.BackColor = SystemColors.Control;

                // replace the rule content control with a reuleControlContentControl
                this.Controls.Remove(e.Control);
                // This nested Add re-enters OnControlAdded with a row, which only raises
                // RulesChanged, so adding a plain control raises RulesChanged twice.
                this.Controls.Add(rowControl);

                DoLayout();

                base.OnControlAdded(e);
            }

            // invoke the OnRulesChanged Event
            OnRulesChanged(this, new EventArgs());
        }

        /// <summary>
        /// Every row, whether it wraps an added control or comes from the add button, is wired to
        /// this panel's add and remove handlers.
        /// </summary>
        private ListEditorRowControl CreateRowControl(Control content)
        {
            // ContentControl must be assigned before BackColor, because the row's BackColor setter
            // also colors the content control.
            ListEditorRowControl rowControl = new ListEditorRowControl
            {
                ContentControl = content,
                BackColor = this.BackColor,
                HideAddRemoveButtons = HideAddRemoveButtons,
            };
            
            rowControl.AddButtonClick += new EventHandler(rowControl_AddButtonClick);
            rowControl.RemoveButtonClick += new EventHandler(rowControl_RemoveButtonClick);

            return rowControl;
        }

        /// <summary>
        /// Occurs when the remove (minus) button is clicked
        /// </summary>
        /// <param name="sender">The source control</param>
        /// <param name="e">The EventArgs</param>
        private void rowControl_RemoveButtonClick(object sender, EventArgs e)
        {
            // Without a RemoveButtonClick subscriber no row is ever removed; a subscriber can keep
            // the row by setting Cancel.
            if (this.RemoveButtonClick == null)
            {
                return;
            }
            ListEditorControl.RemoveButtonClickEventArgs args = new ListEditorControl.RemoveButtonClickEventArgs();
            // The subscriber receives the row's content control, not the row itself.
            args.RowControl = (sender as ListEditorRowControl).ContentControl;
            this.RemoveButtonClick(this, args);

            if (args.Cancel == false)
            {
                // Removal and relayout happen in one suspended layout pass, and RulesChanged is
                // raised before layout resumes.
                this.SuspendLayout();
                this.Controls.Remove((Control)sender);
                this.DoLayout();
                this.OnRulesChanged(this, new EventArgs());
                this.ResumeLayout(true);
            }
            if (this.RowRemoved != null) RowRemoved();
        }

        /// <summary>
        /// Occurs when the add (plus) button is clicked
        /// </summary>
        /// <param name="sender">The source control</param>
        /// <param name="e">The EventArgs</param>
        private void rowControl_AddButtonClick(object sender, EventArgs e)
        {
            // is there a subscriber?
            if (this.AddButtonClick == null)
            {
                // Without an AddButtonClick subscriber the add button does nothing.
                return;
            }

            // create the custome EventArgs
            ListEditorControl.AddButtonClickEventArgs args = new ListEditorControl.AddButtonClickEventArgs();
            args.SourceControl = (sender as ListEditorRowControl).ContentControl;

            this.AddButtonClick(this, args);

            // A subscriber asks for a new row by setting ControlToAdd; if it stays null, nothing
            // is added and RowAdded is not raised.
            if (args.ControlToAdd != null)
            {
                this.SuspendLayout();
                ListEditorRowControl child = CreateRowControl(args.ControlToAdd);
                child.BackColor = BackColor;
                this.Controls.Add(child);
                // Add appends the row at the end and raises RulesChanged through OnControlAdded,
                // so the row is then moved just below the clicked row. Clicking the row at index 1
                // puts the new row at index 2 and shifts later rows down.
                this.Controls.SetChildIndex(child, this.Controls.IndexOf((Control)sender) + 1);
                this.DoLayout();
                this.ResumeLayout(true);

                if (this.RowAdded != null)
                {
                    // RowAdded carries the content control the subscriber supplied, not the row
                    // that wraps it.
                    this.RowAdded(this, new ListEditorControl.RowAddedEventArgs { RowContentControl = args.ControlToAdd });
                }
            }
        }

        public event EventHandler<RowAddedEventArgs> RowAdded;
        public event System.Action RowRemoved;

        /// <summary>
        /// The Event Arguments used with the AddButtonClick Event
        /// </summary>
        /// <remarks>
        /// The "contract" is fairly simple, if the EventArgs property ControlToAdd is null
        /// no new control will be added, if it is a control, it will be added</remarks>
        public class AddButtonClickEventArgs : EventArgs
        {
            /// <summary>
            /// Gets or sets the SourceControl, 
            /// the control the AddButtonClickEvent was fired for
            /// </summary>
            public Control SourceControl { get; set; }


            /// <summary>
            /// Gets or sets the control that will 
            /// be added below the SourceControl
            /// </summary>
            public Control ControlToAdd { get; set; }
        }

        /// <summary>
        /// The EventArgs used with the RemoveButtonClick Event
        /// </summary>
        public class RemoveButtonClickEventArgs : EventArgs
        {
            /// <summary>
            /// Gets or sets, if the removal of the Row should be proceeded
            /// </summary>
            /// <remarks>If set to true, the row will not be removed</remarks>
            public bool Cancel { get; set; }

            /// <summary>
            /// Gets or sets a reference on the content control of the row
            /// </summary>
            public Control RowControl { get; set; }
        }
        public class RowAddedEventArgs : EventArgs
        {
            public Control RowContentControl { get; set; }
        }
        /// <summary>
        /// This is evaluated lazily on each enumeration, so it reflects the rows at that moment; it
        /// throws if any child is not a ListEditorRowControl.
        /// </summary>
        public IEnumerable<Control> RowContentControls { get { return this.Controls.Cast<ListEditorRowControl>().Select(c => c.ContentControl); } }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RuleEditorControl
            // 
            this.Name = "RuleEditorControl";
            this.Size = new System.Drawing.Size(309, 23);
            this.ResumeLayout(false);

        }

        #endregion
    }

}
