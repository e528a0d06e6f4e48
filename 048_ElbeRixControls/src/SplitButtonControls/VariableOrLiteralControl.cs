/*
 * A single-line field that holds either a literal string in a text box or a variable reference
 * chosen in a variable browser, switched through a split button's menu. BindLiteral and
 * BindVariableReference toggle which of the two overlapping controls is visible, set the button
 * image and the isLiteral flag, and remember the variable space so later menu switches reuse it.
 * Callers read Literal or VariableUsage according to IsLiteral. They can listen to
 * AcceptableChanged to re-check IsAcceptable after the mode or the chosen variable changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Flow.Engine.Model.Variables;
using static ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable;
using ElbeRix.Resource.Properties;

namespace ElbeRix.Controls.SplitButtonControls
{
    public partial class VariableOrLiteralControl : UserControl
    {
        static Image literalImage;
        static Image variableImage;

        static VariableOrLiteralControl()
        {
            literalImage = NcResources.literalvalue;
            variableImage = NcResources.variable;
        }

        bool isLiteral = true;
        /// <summary>
        /// Non-null default, so a menu switch made before any Bind call still has a variable space
        /// to pass on.
        /// </summary>
        IVariableSpace variableSpace = WorkflowVariableCollection.Empty();

        public VariableOrLiteralControl()
        {
            InitializeComponent();
            variableBrowser.VariableReferenceChanged += variableBrowser_VariableReferenceChanged;

            typeButton.SplitMenuStrip = new ContextMenuStrip();
            var literalValueItem = new ToolStripMenuItem
            {
                Image = literalImage,
                Text = "Literal Value"
            };

            literalValueItem.Click += literalValueItem_Click;
            typeButton.SplitMenuStrip.Items.Add(literalValueItem);

            var variableItem = new ToolStripMenuItem
            {
                Image = variableImage,
                Text = "Variable"
            };

            variableItem.Click += variableItem_Click;
            typeButton.SplitMenuStrip.Items.Add(variableItem);

            typeButton.Image = literalImage;
            typeButton.FlatStyle = FlatStyle.Flat;
            typeButton.BackColor = Color.White;

            // The browser and the text box share the area to the right of the button and span the
            // rest of the client width. The Bind methods keep exactly one of them visible.
            variableBrowser.Left = typeButton.Right;
            variableBrowser.Width = ClientSize.Width - typeButton.Right;
            textBox.Left = typeButton.Right;
            textBox.Width = ClientSize.Width - typeButton.Right;

            // Selecting all text on focus lets typing replace the whole literal at once.
            textBox.GotFocus += (a, e) => textBox.SelectAll();
        }

        private void variableBrowser_VariableReferenceChanged(object sender, EventArgs e)
        {
            if (AcceptableChanged != null) 
                AcceptableChanged(this, EventArgs.Empty);
        }

        private void variableItem_Click(object sender, EventArgs e)
        {
            // Switching to variable mode starts with no usage selected, using the variable space
            // from the last bind.
            BindVariableReference(variableSpace, null);

            if (AcceptableChanged != null) 
                AcceptableChanged(this, EventArgs.Empty);
        }

        private void literalValueItem_Click(object sender, EventArgs e)
        {
            // Switching to literal mode discards any earlier text and starts with an empty text
            // box.
            BindLiteral(variableSpace, "");
            textBox.Focus();

            if (AcceptableChanged != null) 
                AcceptableChanged(this, EventArgs.Empty);
        }

        public void BindVariableReference(IVariableSpace variableSpace, VariableUsage variableUsageOrNull)
        {
            this.variableSpace = variableSpace;
            variableBrowser.Visible = true;
            textBox.Visible = false;
            typeButton.Image = variableImage;
            isLiteral = false;
            variableBrowser.Bind(variableSpace, variableUsageOrNull, false, 
                new[] {default(VariableType), VariableType.Uncertain}, true);
        }

        public void BindLiteral(IVariableSpace variableSpace, string literal)
        {
            this.variableSpace = variableSpace;
            variableBrowser.Visible = false;
            textBox.Visible = true;
            isLiteral = true;
            textBox.Text = literal;
            typeButton.Image = literalImage;
        }

        /// <summary>
        /// The default binding is literal mode with empty text.
        /// </summary>
        public void Bind(IVariableSpace variableSpace)
        {
            BindLiteral(variableSpace, "");
        }

        /// <summary>
        /// A literal, even an empty one, is always acceptable. A variable needs a usage whose
        /// ExpectedType is not Unspecified, so this is false while the browser reports no usage,
        /// for example right after choosing Variable.
        /// </summary>
        public bool IsAcceptable =>
            IsLiteral || (VariableUsage != null && VariableUsage.ExpectedType != VariableType.Unspecified);

        public event EventHandler AcceptableChanged;

        public bool IsLiteral => isLiteral;

        public string Literal
        {
            get
            {
                // Reading the accessor for the wrong mode throws, so check IsLiteral or
                // IsVariableUsage first.
                if (!IsLiteral)
                    throw new InvalidOperationException("The control does not contain a literal");

                return textBox.Text;
            }
        }

        public bool IsVariableUsage => !IsLiteral;

        public VariableUsage VariableUsage
        {
            get
            {
                if (!IsVariableUsage)
                    throw new InvalidOperationException("The control does not contain a variable reference");

                return variableBrowser.VariableUsage;
            }
        }
    }
}
