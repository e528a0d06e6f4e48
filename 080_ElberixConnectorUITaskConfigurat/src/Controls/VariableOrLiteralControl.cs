/*
 * Lets the user give a value in one of three modes: literal text, a variable reference, or an enum
 * selection. A split button's menu switches modes. Each mode shows exactly one of textBox,
 * variableBrowser and enumInSelectControl1 and sets the IsLiteral, IsVariableUsage and IsEnum
 * flags to match. Callers set the mode through the Bind methods and read the value back through
 * Literal, VariableUsage or EnumString, and each of these throws unless its own mode is active.
 * AcceptableChanged fires on some mode switches and on variable selection changes, so callers can
 * check IsAcceptable again. BindEnum and BindInitEnum add the "Enum" menu entry when needed, and
 * RemoveEnumFromSelection removes it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.UI.TaskConfiguration.Properties;
using wyDay.Controls;

namespace Elberix.Connector.UI.TaskConfiguration.Controls
{
    public class VariableOrLiteralControl : UserControl
    {
        /// <summary>
        /// These images are static, shared by every instance, and used on both the menu items and
        /// typeButton to show the current mode.
        /// </summary>
        private static Image literalImage = Resources.text_smallcaps;
        private static Image variableImage = Resources.bullet_blue;
        private static Image enumImage = Resources.Letter_E;
        private WorkflowVariableCollection variableSpace;
        private IContainer components;
        private SplitButton typeButton;
        private VariableBrowserControl variableBrowser;
        private TextBox textBox;
        private EnumInSelectControl enumInSelectControl1;
        /// <summary>
        /// Starts true to match the initial layout, where the text box is the visible editor and
        /// typeButton shows the literal image.
        /// </summary>
        public bool IsLiteral { get; private set; } = true;

        public VariableOrLiteralControl()
        {
            this.InitializeComponent();
            this.variableBrowser.VariableReferenceChanged += this.variableBrowser_VariableReferenceChanged;
            // The menu is built here with "Literal Value" and "Variable". "Enum" is added later by
            // BindEnum or BindInitEnum.
            this.typeButton.SplitMenuStrip = new ContextMenuStrip();

            var line = new ToolStripMenuItem
            {
                Image = literalImage,
                Text = "Literal Value"
            };
            line.Click += this.literalValueItem_Click;
            this.typeButton.SplitMenuStrip.Items.Add(line);

            var variable = new ToolStripMenuItem
            {
                Image = variableImage,
                Text = "Variable"
            };
            variable.Click += this.variableItem_Click;
            this.typeButton.SplitMenuStrip.Items.Add(variable);

            this.typeButton.Image = literalImage;
            this.typeButton.FlatStyle = FlatStyle.Flat;
            this.typeButton.BackColor = Color.White;

            this.variableBrowser.Left = this.typeButton.Right;
            // Sizes the editor to the client width left over to the right of the button.
            this.variableBrowser.Width = this.ClientSize.Width - this.typeButton.Right;

            this.textBox.Left = this.typeButton.Right;
            this.textBox.Width = this.ClientSize.Width - this.typeButton.Right;
            // Selects all text on focus so typing replaces the whole value.
            this.textBox.GotFocus += (a, c) => this.textBox.SelectAll();
        }

        /// <summary>
        /// Used both as the "Enum" menu handler and as the callback handed to
        /// enumInSelectControl1.Bind.
        /// </summary>
        private void EnumItemOnClick(object sender, EventArgs e)
        {
            this.SetEnumControl("");
            this.AcceptableChanged?.Invoke(this, null);
        }

        private void variableBrowser_VariableReferenceChanged(object sender, EventArgs e)
        {
            this.AcceptableChanged?.Invoke(this, null);
        }
        /// <summary>
        /// Shows the browser with no usage preselected and empty selection not allowed. Nothing is
        /// selected, so IsAcceptable stays false until a Simple or Table variable is picked.
        /// </summary>
        private void variableItem_Click(object sender, EventArgs e)
        {
            BindVariableReference(this.variableSpace, null, false);
        }

        /// <summary>
        /// Unlike BindLiteral, this clears the text, focuses the box and raises AcceptableChanged.
        /// </summary>
        private void literalValueItem_Click(object sender, EventArgs e)
        {
            this.BindLiteral(this.variableSpace, "");
            this.textBox.Focus();
            this.AcceptableChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Switches to enum mode and writes value into the hidden text box. Literal does not read
        /// that text while IsLiteral is false.
        /// </summary>
        private void SetEnumControl(string value)
        {
            this.variableBrowser.Visible = this.textBox.Visible = false;
            this.enumInSelectControl1.Visible = this.IsEnum = true;
            this.typeButton.Image = enumImage;
            this.IsVariableUsage = false;
            this.textBox.Text = value;
            this.IsLiteral = false;
        }

        /// <summary>
        /// Adds the "Enum" entry if it is missing, switches to enum mode and binds the options. It
        /// raises no event.
        /// </summary>
        public void BindEnum(WorkflowVariableCollection variableCollection, string[] availableValues, string[] selectedValues, string memberName, bool isEnumInput)
        {
            this.variableSpace = variableCollection;
            var enumMenuItem = this.CreateEnumMenuItem(this.typeButton.SplitMenuStrip.Items);
            this.AddMenuItemIfNotExists(this.typeButton.SplitMenuStrip.Items, enumMenuItem);
            this.SetEnumControlVisibilityAndState();
            this.enumInSelectControl1.Bind(availableValues, selectedValues, enumImage, this.EnumItemOnClick, memberName, isEnumInput);
        }

        /// <summary>
        /// Returns null when an "Enum" entry already exists, and AddMenuItemIfNotExists then does
        /// nothing.
        /// </summary>
        private ToolStripMenuItem CreateEnumMenuItem(ToolStripItemCollection existingMenuItems)
        {
            if (existingMenuItems.OfType<ToolStripMenuItem>().Any(item => item.Text == "Enum"))
                return null;
            var enumMenuItem = new ToolStripMenuItem
            {
                Image = enumImage,
                Text = "Enum"
            };
            enumMenuItem.Click += this.EnumItemOnClick;
            return enumMenuItem;
        }

        private void AddMenuItemIfNotExists(ToolStripItemCollection menuItems, ToolStripMenuItem newItem)
        {
            // Menu items are matched by their Text only.
            if (newItem != null && !menuItems.OfType<ToolStripMenuItem>().Any(item => item.Text == newItem.Text))
            {
                menuItems.Add(newItem);
            }
        }

        /// <summary>
        /// Sets the same flags and visibility as SetEnumControl but leaves the text box alone.
        /// </summary>
        private void SetEnumControlVisibilityAndState()
        {
            this.typeButton.Image = enumImage;
            this.enumInSelectControl1.Visible = true;
            this.textBox.Visible = this.variableBrowser.Visible = false;
            this.IsLiteral = this.IsVariableUsage = false;
            this.IsEnum = true;
        }

        /// <summary>
        /// Adds the "Enum" entry and binds the enum data without changing the mode or
        /// variableSpace. A new item is built on every call but added only when no "Enum" entry
        /// exists.
        /// </summary>
        public void BindInitEnum(string[] availableValues, string[] selectedValues, string memberName, bool enumIn)
        {
            var typeButtonItems = this.typeButton.SplitMenuStrip.Items;
            var enumMenuItem = new ToolStripMenuItem
            {
                Image = enumImage,
                Text = "Enum"
            };
            enumMenuItem.Click += this.EnumItemOnClick;
            if (!typeButtonItems.OfType<ToolStripMenuItem>().Any(item => item.Text == "Enum"))
                this.typeButton.SplitMenuStrip.Items.Add(enumMenuItem);
            this.enumInSelectControl1.Bind(availableValues, selectedValues, enumImage, this.EnumItemOnClick, memberName, enumIn);
        }

        /// <summary>
        /// Removes only the menu entry. The current mode and flags stay as they are.
        /// </summary>
        public void RemoveEnumFromSelection()
        {
            try
            {
                var existingEnumMenuItem = this.typeButton.SplitMenuStrip.Items.OfType<ToolStripMenuItem>().FirstOrDefault(item => item.Text == "Enum");
                if (existingEnumMenuItem != null)
                {
                    this.typeButton.SplitMenuStrip.Items.Remove(existingEnumMenuItem);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error occurred while removing menu item: " + e.Message);
            }
        }

        public void SelectEnum(string value)
        {
            this.SetEnumControl(value);
        }

        /// <summary>
        /// Only Simple and Table are targets, so records appear only as containers and cannot be
        /// accepted as a value.
        /// </summary>
        public void BindVariableReference(WorkflowVariableCollection variableCollection, VariableUsage variableUsageOrNull, bool expandTable = false)
        {
            this.variableSpace = variableCollection;
            this.variableBrowser.Visible = true; this.enumInSelectControl1.Visible = this.textBox.Visible = false;
            this.typeButton.Image = variableImage;
            this.IsLiteral = this.IsEnum = false;
            this.IsVariableUsage = true;
            this.variableBrowser.Bind(variableSpace, variableUsageOrNull, false, new[] { VariableType.Simple, VariableType.Table }, true, expandTable);
        }

        /// <summary>
        /// Sets literal mode silently, without raising AcceptableChanged.
        /// </summary>
        public void BindLiteral(WorkflowVariableCollection variableCollection, string literal)
        {
            this.variableSpace = variableCollection;
            this.variableBrowser.Visible = false; this.enumInSelectControl1.Visible = false; this.textBox.Visible = true;
            this.IsLiteral = true;
            this.IsVariableUsage = false;
            this.IsEnum = false;
            this.textBox.Text = literal;
            this.typeButton.Image = literalImage;
        }

        public void Bind(WorkflowVariableCollection variableCollection)
        {
            this.BindLiteral(variableCollection, "");
        }

        /// <summary>
        /// A literal, including an empty one, and any enum count as acceptable. A variable counts
        /// only when a usage is selected and it is not a record.
        /// </summary>
        public bool IsAcceptable => this.IsLiteral || this.IsEnum || (this.VariableUsage != null && this.VariableUsage.ExpectedType != VariableType.Record);

        public event EventHandler AcceptableChanged;

        public bool IsEnum { get; private set; }

        /// <summary>
        /// Check IsLiteral, IsEnum or IsVariableUsage first, because each getter throws
        /// InvalidOperationException in the other modes.
        /// </summary>
        public string Literal => this.IsLiteral ? this.textBox.Text : throw new InvalidOperationException("The control does not contain a literal");
        
        public string EnumString => this.IsEnum ? this.enumInSelectControl1.Export() : throw new InvalidOperationException("The control does not contain a enum"); 

        public bool IsVariableUsage { get; private set; }

        /// <summary>
        /// Even in variable mode this can return null when nothing, or a non-targeted node, is
        /// selected.
        /// </summary>
        public VariableUsage VariableUsage => this.IsVariableUsage ? this.variableBrowser.VariableUsage : throw new InvalidOperationException("The control does not contain a variable reference");

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.textBox = new TextBox();
            this.enumInSelectControl1 = new EnumInSelectControl();
            this.variableBrowser = new VariableBrowserControl();
            this.typeButton = new SplitButton();
            this.SuspendLayout();
            // 
            // textBox
            // 
            this.textBox.BorderStyle = BorderStyle.None;
            this.textBox.Dock = DockStyle.Fill;
            this.textBox.Location = new Point(40, 0);
            this.textBox.Name = "textBox";
            this.textBox.Size = new Size(264, 13);
            this.textBox.TabIndex = 2;
            // 
            // enumInSelectControl1
            // 
            this.enumInSelectControl1.Dock = DockStyle.Fill;
            this.enumInSelectControl1.Location = new Point(40, 0);
            this.enumInSelectControl1.Name = "enumInSelectControl1";
            this.enumInSelectControl1.Size = new Size(264, 21);
            this.enumInSelectControl1.TabIndex = 3;
            this.enumInSelectControl1.Visible = false;
            // 
            // variableBrowser
            // 
            this.variableBrowser.AllWhite = true;
            this.variableBrowser.Dock = DockStyle.Fill;
            this.variableBrowser.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.variableBrowser.Location = new Point(40, 0);
            this.variableBrowser.Name = "variableBrowser";
            this.variableBrowser.Size = new Size(264, 21);
            this.variableBrowser.TabIndex = 1;
            this.variableBrowser.Visible = false;
            // 
            // typeButton
            // 
            this.typeButton.AutoSize = true;
            this.typeButton.BackColor = Color.White;
            this.typeButton.Dock = DockStyle.Left;
            this.typeButton.FlatAppearance.BorderColor = Color.White;
            this.typeButton.FlatAppearance.MouseDownBackColor = Color.MediumTurquoise;
            this.typeButton.FlatAppearance.MouseOverBackColor = Color.PaleTurquoise;
            this.typeButton.FlatStyle = FlatStyle.Flat;
            this.typeButton.Image = Resources.text_smallcaps;
            this.typeButton.Location = new Point(0, 0);
            this.typeButton.Name = "typeButton";
            this.typeButton.Size = new Size(40, 21);
            this.typeButton.TabIndex = 0;
            this.typeButton.UseVisualStyleBackColor = false;
            // 
            // VariableOrLiteralControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.enumInSelectControl1);
            this.Controls.Add(this.variableBrowser);
            this.Controls.Add(this.typeButton);
            this.Name = "VariableOrLiteralControl";
            this.Size = new Size(304, 21);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
