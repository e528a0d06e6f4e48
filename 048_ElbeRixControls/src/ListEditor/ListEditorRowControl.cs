using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using ElbeRix.Controls.Properties;

namespace ElbeRix.Controls.ListEditor
{
    /// <summary>
    /// A row that holds one content control in a panel on the left, with remove and add buttons on
    /// the right.
    /// </summary>
    public class ListEditorRowControl : UserControl
    {
        /// <summary>
        /// An event that is invoked when the add (plus) button is clicked
        /// </summary>
        public event EventHandler AddButtonClick;

        /// <summary>
        /// An event that is invoked when the remove (minus) button is clicked
        /// </summary>
        public event EventHandler RemoveButtonClick;

        private Control contentControl;

        public static Image PlusImage { get; private set; }
        public static Image MinusImage { get; private set; }

        private bool hideAddRemoveButtons;

        /// <summary>
        /// The images are loaded once and shared by every row, so no single row may dispose them.
        /// </summary>
        static ListEditorRowControl()
        {
            PlusImage = Resources.plus;
            MinusImage = Resources.minus;
        }

        /// <summary>
        /// Initializes a new instance of the ListEditorRowControl
        /// </summary>
        public ListEditorRowControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Container for components used by this instance.
        /// </summary>
        private IContainer components = null;
        private Button removeButton;
        private Button addButton;
        private Panel contentPanel;
        /// <summary>
        /// Setting this to true hides both buttons and docks the content panel to fill the whole
        /// row.
        /// </summary>
        public bool HideAddRemoveButtons
        {
            get { return hideAddRemoveButtons; }
            set
            {
                hideAddRemoveButtons = value;
                if (hideAddRemoveButtons)
                {
                    addButton.Visible = false;
                    removeButton.Visible = false;
                    contentPanel.Dock = DockStyle.Fill;
                }
            }
        }
        /// <summary>
        /// Gets or sets the BackColor of this control and the ContentControl
        /// </summary>
        public override Color BackColor
        {
            // gets the backcolor of the base class
            get
            {
                return base.BackColor;
            }
            // sets the backcolor of the base class, as well as the backcolor of the contentControl
            set
            {
                base.BackColor = value;
                // The ContentControl, if already set, takes the same backcolor.
                if (contentControl != null)
                {
                    contentControl.BackColor = value;
                }
            }
        }


        /// <summary>
        /// Gets or sets the ContentControl of this Row
        /// </summary>
        public Control ContentControl
        {
            get
            {
                return this.contentControl;
            }
            // The value must not be null, because its Height is read below.
            set
            {
                // set a reference to the contentControl
                this.contentControl = value;

                // assign it to the content panel of this row
                contentPanel.Controls.Clear();
                // The row grows or shrinks by the difference between panel and content height. A
                // 23px row with a 23px panel and a 30px content control becomes 30px tall, and so
                // does the panel.
                contentPanel.Controls.Add(this.contentControl);

                // reset the height of the whole rowcontrol
                Height = Height - contentPanel.Height + contentControl.Height;

                // set the height of the contentpanel to the Height of the 
                // supplied contentControl
                contentPanel.Height = contentControl.Height;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // With hidden buttons no images or click handlers are attached, so the row never
            // raises AddButtonClick or RemoveButtonClick.
            if (HideAddRemoveButtons)
            {
                base.OnLoad(e);
                return;
            }
            // assign images to the buttons
            this.addButton.Image = PlusImage;
            this.removeButton.Image = MinusImage;

            // assign click events to the buttons
            this.addButton.Click += (a, c) =>
            {
                if (this.AddButtonClick != null)
                {
                    // Raised with the row as sender; ListEditorControl casts the sender back to
                    // the row to find it and its content.
                    this.AddButtonClick(this, new EventArgs());
                }
            };

            this.removeButton.Click += (a, c) =>
            {
                if (this.RemoveButtonClick != null)
                {
                    this.RemoveButtonClick(this, new EventArgs());
                }
            };

            base.OnLoad(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            //auto resize at first
            if (contentControl != null)
            {
                // Keeps the content control exactly as wide as the content panel, which follows
                // the row's width through its left and right anchors.
                contentControl.Width = contentPanel.Width;
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.removeButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.contentPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // removeButton
            // 
            this.removeButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.removeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.removeButton.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.removeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.removeButton.Location = new System.Drawing.Point(248, 0);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(23, 21);
            this.removeButton.TabIndex = 1;
            this.removeButton.UseVisualStyleBackColor = true;
            // 
            // addButton
            // 
            this.addButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.addButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.addButton.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addButton.Location = new System.Drawing.Point(277, 0);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(23, 21);
            this.addButton.TabIndex = 2;
            this.addButton.UseVisualStyleBackColor = true;
            // 
            // contentPanel
            // 
            this.contentPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
            | System.Windows.Forms.AnchorStyles.Left
            | System.Windows.Forms.AnchorStyles.Right;
            this.contentPanel.Location = new System.Drawing.Point(0, 0);
            this.contentPanel.Name = "contentPanel";
            this.contentPanel.Size = new System.Drawing.Size(242, 23);
            this.contentPanel.TabIndex = 0;
            // 
            // ListEditorRowControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.contentPanel);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.removeButton);
            this.Name = "ListEditorRowControl";
            this.Size = new System.Drawing.Size(300, 23);
            this.ResumeLayout(false);

        }

    }

}
