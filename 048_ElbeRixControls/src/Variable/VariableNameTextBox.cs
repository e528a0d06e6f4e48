/*
 * An input box for a variable name, made of an icon that follows VariableType and an inner
 * VariableTextBox that shows a cue. Clicks on the control or the icon move focus into the text
 * box, and text changes are re-raised through this control's own TextChanged. Concealed hides both
 * children, and the background then paints the disabled text-box style.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Designer.CodeEditor;

namespace ElbeRix.Controls.Variable
{
    public class VariableNameTextBox : UserControl
    {
        public VariableNameTextBox()
        {
            this.InitializeComponent();
            variableImagePictureBox.Cursor= Cursors.IBeam;
            this.VariableType = WorkflowVariable.VariableType.Simple;
        }

        public bool HasBorder { get; set; }
		
		/// <summary>
		/// The getter always reports the I-beam, whatever value was last set.
		/// </summary>
		public override Cursor Cursor
		{
			get
			{
				return Cursors.IBeam;
			}
			set
			{
				base.Cursor = value;
			}
		}
		
        /// <summary>
        /// Sets the inner box back to white after every enabled change, so it matches the white
        /// control behind it.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            this.textBox.BackColor = Color.White;
        }

        /// <summary>
        /// Draws a border only when HasBorder is set. With visual styles it draws a themed text-box
        /// frame, using the disabled style while concealed. Without them it draws a white fill with
        /// a light grey outline kept one pixel inside the right and bottom edges.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            if(!HasBorder)
                return;
            if(System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsSupported) {
                System.Windows.Forms.VisualStyles.VisualStyleRenderer renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(
                    concealed ? System.Windows.Forms.VisualStyles.VisualStyleElement.TextBox.TextEdit.Disabled :
                    System.Windows.Forms.VisualStyles.VisualStyleElement.TextBox.TextEdit.Normal);
                renderer.DrawBackground(e.Graphics, new Rectangle(Point.Empty, this.Size));
            }
            else {
                e.Graphics.FillRectangle(Brushes.White, 0, 0, this.Width, this.Height);
                using (Pen p = new Pen(Brushes.LightGray))
                    e.Graphics.DrawRectangle(p, 0, 0, this.Width - 1, this.Height - 1);
            }

        }

        /// <summary>
        /// Clicks on the area around the children put the caret in the text box.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            textBox.Focus();
            base.OnClick(e);
        }
        
        /// <summary>
        /// Selecting all means typing replaces the current name.
        /// </summary>
        public void GainFocus()
        {
            this.textBox.Focus();
            this.textBox.SelectAll();
        }

        /// <summary>
        /// Hides the inherited TextChanged, so only handlers attached through a VariableNameTextBox
        /// reference receive it. Those handlers get null as the event argument.
        /// </summary>
        public event EventHandler TextChanged;

        private WorkflowVariable.VariableType variableType;
        public WorkflowVariable.VariableType VariableType
        {
            get { return variableType; }
            set
            {
                this.variableType = value;
                // Unlisted types fall back to the simple-variable icon. The constructor sets
                // Simple, so an icon shows from the start.
                switch(variableType)
                {
                    case WorkflowVariable.VariableType.Simple:
                        variableImagePictureBox.Image = ScriptEditorIcons.VariableIcon;
                        break;
                    case WorkflowVariable.VariableType.Record:
                        variableImagePictureBox.Image = ScriptEditorIcons.RecordIcon;
                        break;
                    case WorkflowVariable.VariableType.Table:
                        variableImagePictureBox.Image = ScriptEditorIcons.TableIcon;
                        break;
                    default:
                        variableImagePictureBox.Image = ScriptEditorIcons.VariableIcon;
                        break;
                }
            }
        }

        /// <summary>
        /// Hides the inherited Text and reads and writes the inner text box instead.
        /// </summary>
        public string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        public int TextLength
        {
            get { return textBox.TextLength; }
        }

        private bool concealed;

        public bool Concealed
        {
            get { return this.concealed; }
            set 
            {
                this.concealed = value;
                this.variableImagePictureBox.Visible = !this.concealed;
                this.textBox.Visible = !this.concealed;
                // Repaints so OnPaintBackground switches between the normal and the disabled
                // frame.
                this.Invalidate();
            }
        }

        private void variableImagePictureBox_Click(object sender, EventArgs e)
        {
            textBox.Focus();
            textBox.SelectAll();
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            if (this.TextChanged != null)
                this.TextChanged(this, null);
        }

        private IContainer components = null;
        private PictureBox variableImagePictureBox;
        private VariableTextBox textBox;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.variableImagePictureBox = new PictureBox();
            this.textBox = new VariableTextBox();
            ((ISupportInitialize)(this.variableImagePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // variableImagePictureBox
            // 
            this.variableImagePictureBox.Anchor = AnchorStyles.Left;
            this.variableImagePictureBox.Location = new Point(4, 3);
            this.variableImagePictureBox.Name = "variableImagePictureBox";
            this.variableImagePictureBox.Size = new Size(16, 16);
            this.variableImagePictureBox.TabIndex = 0;
            this.variableImagePictureBox.TabStop = false;
            this.variableImagePictureBox.Click += new EventHandler(this.variableImagePictureBox_Click);
            // 
            // textBox
            // 
            this.textBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.textBox.BorderStyle = BorderStyle.None;
            this.textBox.Cue = "Enter Variable Name";
            this.textBox.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBox.Location = new Point(25, 4);
            this.textBox.Name = "textBox";
            this.textBox.Size = new Size(185, 15);
            this.textBox.TabIndex = 1;
            this.textBox.TextChanged += new EventHandler(this.textBox_TextChanged);
            // 
            // VariableNameTextBox
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.variableImagePictureBox);
            this.Name = "VariableNameTextBox";
            this.Size = new Size(215, 22);
            ((ISupportInitialize)(this.variableImagePictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
