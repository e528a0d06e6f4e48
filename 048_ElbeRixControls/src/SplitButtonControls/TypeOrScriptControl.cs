/*
 * Lets the user edit a value directly through a type control, as a script, or as empty-or-default,
 * switched through a split button's menu. Bind takes a TypeOrScriptInfo, binds all three editors
 * to the same UpdateValue callback and picks the first editor from the current value. ShowControl
 * then hosts the chosen editor alone in typeControlPanel, updates the button image and focuses the
 * editor. Every edit flows through UpdateValue into TypeOrScriptInfo.CurrentValue and raises
 * ValueChangedAction.
 */
using ElbeRix.Controls.TypeControls;
using ElbeRix.Resource.Properties;
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Controls.SplitButtonControls
{
    /// <summary>
    /// A type control with the option to use a script instead
    /// </summary>
    public partial class TypeOrScriptControl: UserControl
    {
        #region Static Images

        static readonly Image scriptImage = NcResources.Letter_S;
        static readonly Image variableImage = NcResources.Letter_V;
        static readonly Image emptyImage = NcResources.Letter_E;

        #endregion
        /// <summary>
        /// The displayed control. (setting a new control will reset the old one)
        /// </summary>
        ITypeControl visibleControl = null;

        /// <summary>
        /// Created once in the constructor and rebound on every Bind, whereas scriptControl is
        /// replaced with a new instance on each Bind.
        /// </summary>
        readonly TypeControl typeControl;
        readonly EmptyOrDefaultControl emptyControl;

        ScriptControl scriptControl = null;

        public const string CONTROL_NAME = "TypeOrScriptControl";

        /// <summary>
        /// Raised when the value has changed
        /// </summary>
        public event Action ValueChangedAction = null;

        public TypeOrScriptControl()
        {
            InitializeComponent();
            Name = CONTROL_NAME;

            typeControl = new TypeControl();
            emptyControl = new EmptyOrDefaultControl();

            // Create button's Context Menu
            typeButton.SplitMenuStrip = new ContextMenuStrip();
            // Menu order matters: Bind hides items 1 (Variable) and 2 (Empty or default) by index.
            var scriptItem = new ToolStripMenuItem
            {
                Image = scriptImage,
                Text = "Script"
            };

            scriptItem.Click += scriptItem_Click;
            typeButton.SplitMenuStrip.Items.Add(scriptItem);

            var variableItem = new ToolStripMenuItem
            {
                Image = variableImage,
                Text = "Variable"
            };

            variableItem.Click += variableItem_Click;
            typeButton.SplitMenuStrip.Items.Add(variableItem);

            var emptyItem = new ToolStripMenuItem
            {
                Image = emptyImage,
                Text = "Empty or default"
            };

            emptyItem.Click += emptyItem_Click;
            typeButton.SplitMenuStrip.Items.Add(emptyItem);

            // On Enter focus on the control, if there is one.
            typeButton.Enter += typeButton_Enter;
        }

        /// <summary>
        /// Focus on the control in the type control panel
        /// </summary>
        private void typeButton_Enter(object sender, EventArgs e)
        {
            FocusVisibleControl();
        }

        #region Menu Click Events

        private void scriptItem_Click(object sender, EventArgs e)
        {
            // Before the first Bind, scriptControl is null, so ShowControl only clears
            // visibleControl and the panel keeps whatever it was showing.
            ShowControl(scriptControl);
        }

        private void variableItem_Click(object sender, EventArgs e)
        {
            ShowControl(typeControl);
        }

        private void emptyItem_Click(object sender, EventArgs e)
        {
            ShowControl(emptyControl);
        }

        #endregion

        public void Bind(TypeOrScriptInfo typeOrScriptInfo)
        {
            if (typeOrScriptInfo == null)
                throw new ArgumentNullException("typeOrScriptInfo");

            TypeOrScriptInfo = typeOrScriptInfo;

            // For byte arrays only the Script menu item stays visible. Unless the value is
            // empty-or-default, the script editor is the one shown.
            var isBytes = TypeOrScriptInfo.ControlType == typeof(byte[]);

            scriptControl = new ScriptControl();
            scriptControl.Bind(TypeOrScriptInfo.VariableSpace, UpdateValue);

            if (TypeOrScriptInfo.EnumValues == null)
                typeControl.Bind(TypeOrScriptInfo.ControlType, null, UpdateValue, false);
            else
            {
                // Each enum entry becomes both key and value, with the key boxed to object, so
                // entries A and B give {A: A, B: B}. A duplicate entry makes ToDictionary throw
                // ArgumentException.
                typeControl.Bind(TypeOrScriptInfo.ControlType,
                    TypeOrScriptInfo.EnumValues.ToDictionary(kv => (object)kv, kv => kv),
                    UpdateValue, false);
            }

            emptyControl.Bind(TypeOrScriptInfo.ControlType, TypeOrScriptInfo.EnumValues, UpdateValue);

            typeButton.SplitMenuStrip.Items[1].Visible = !isBytes;
            typeButton.SplitMenuStrip.Items[2].Visible = !isBytes;

            // Choice order: empty-or-default wins first. Otherwise a non-null, non-script,
            // non-byte value goes to the type control. Everything else, including null values and
            // byte arrays, opens the script editor with the script value.
            if (TypeOrScriptInfo.CurrentValue.IsEmptyOrDefault)
                this.ShowControl(emptyControl);
            else if (!TypeOrScriptInfo.CurrentValue.IsNull && 
                     !TypeOrScriptInfo.CurrentValue.IsScriptValue && !isBytes)
            {
                typeControl.SetValue(TypeOrScriptInfo.CurrentValue.GetObjectValue(), false);
                ShowControl(typeControl);
            }
            else
            {
                scriptControl.SetValue(TypeOrScriptInfo.CurrentValue.GetScriptValue(), false);
                this.ShowControl(scriptControl);
            }
        }

        private void UpdateValue(object value, bool isScriptValue)
        {
            // An empty string is passed to Set as null, so clearing a text editor does not store
            // an empty string.
            if (value is string && (string) value == string.Empty)
                value = null;

            TypeOrScriptInfo.CurrentValue.Set(value, isScriptValue);

            if (this.ValueChangedAction != null)
                ValueChangedAction();
        }

        /// <summary>
        /// Assigned by Bind. UpdateValue dereferences it, so editors can only report changes safely
        /// after Bind has run.
        /// </summary>
        public TypeOrScriptInfo TypeOrScriptInfo;

        private void ShowControl(ITypeControl control)
        {
            if (control == null)
            {
                this.visibleControl = null;
                return;
            }

            visibleControl = control;

            // Only one editor is hosted at a time. Clearing removes the previous one before the
            // new instance is added and docked to fill.
            typeControlPanel.Controls.Clear();

            typeControlPanel.Controls.Add(visibleControl.Instance);
            SetTypeButtonImage();

            visibleControl.Instance.Dock = DockStyle.Fill;
            FocusVisibleControl();
        }

        private void SetTypeButtonImage()
        {
            // Three independent type checks pick the image. An ITypeControl of any other type
            // leaves the current image unchanged.
            if (visibleControl is ScriptControl)
                typeButton.Image = scriptImage;

            if (visibleControl is TypeControl)
                typeButton.Image = variableImage;

            if (visibleControl is EmptyOrDefaultControl)
                typeButton.Image = emptyImage;
        }

        private void FocusVisibleControl()
        {
            // Also runs when typeButton receives focus, which passes focus on to the active editor
            // if there is one.
            if (visibleControl != null)
                visibleControl.SetFocus();
        }
    }
}
