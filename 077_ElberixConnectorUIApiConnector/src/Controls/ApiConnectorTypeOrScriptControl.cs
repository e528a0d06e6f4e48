/*
 * Builds a WinForms editor for one API-connector input parameter. The user picks how the value is
 * supplied from a split-button menu: a variable, an iterator item, a constant, not set, or a
 * connector-configuration reference. Bind stores the runtime value and metadata, builds the
 * editors that apply, adjusts the menu and shows the editor for the stored Mode. Each editor is
 * wrapped as an ITypeControl and swapped into typeControlPanel by ShowControl. Edits come back
 * through UpdateValue or VariableReferenceChanged into InputParameter and raise ValueChanged.
 * While inactive, a label shows a summary built by UpdateDisplayedText; Bind must run first,
 * because that summary and every menu handler read InputParameter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.UI.TaskConfiguration.Controls;
using Elberix.Connector.UI.TaskConfiguration.Controls.TypeControls;
using Elberix.Connector.UI.TaskConfiguration.Controls.TypeControls.SimpleTypes;
using Elberix.Connector.UI.TaskConfiguration.Properties;

namespace Elberix.Connector.UI.ApiConnector.Controls
{
    public class ApiConnectorTypeOrScriptControl : UserControl
    {
        /// <summary>
        /// Shared by all instances and loaded once in the static constructor; each image marks a
        /// menu item and, through SetTypeButtonImage, the split button while that mode's editor is
        /// shown.
        /// </summary>
        private static readonly Image variableImage;
        private static readonly Image iteratorImage;
        private static readonly Image constantImage;
        private static readonly Image notSetImage;
        private static readonly Image referenceImage;
        /// <summary>
        /// The editor currently hosted in typeControlPanel. ShowControl(null) resets it to null
        /// without touching the panel.
        /// </summary>
        private ITypeControl visibleControl = null;
        private readonly TypeControl typeControl;
        private readonly EmptyOrDefaultControl emptyControl;
        /// <summary>
        /// Built in Bind. iteratorBrowserControl stays null unless the scope resolves there, and
        /// referenceControl stays null unless the metadata allows configuration references.
        /// </summary>
        private VariableBrowserWrapper browserControl;
        private VariableBrowserWrapper iteratorBrowserControl;
        private ConnectorConfigReferenceControl referenceControl;
        /// <summary>
        /// Both stay null unless Bind finds multi-valued allowed values or a TimeOfDay type name.
        /// Constant mode prefers flaggedEnumControl, then timeControl, then typeControl, in
        /// constantItem_Click and in Bind alike.
        /// </summary>
        private FlaggedEnumControl flaggedEnumControl = null;
        private TimeControl timeControl = null;
        private IContainer components;
        private SplitButton typeButton;
        private Panel typeControlPanel;
        private Panel panelWhileNotActive;
        private Panel panelWhileActive;
        private Label labelCurrentValue;
        private Panel panelWithMappingButton;
        private InputParameterRuntimeValue InputParameter { get; set; }
        private Elberix.Connector.ApiConnector.Shared.Metadata.Model.InputParameterMetadata InputParameterMetadata { get; set; }
        /// <summary>
        /// Raised after a mode change from the variable, iterator, constant and not-set items, and
        /// after each value or variable edit.
        /// </summary>
        public event EventHandler<EventArgs> ValueChanged;

        static ApiConnectorTypeOrScriptControl()
        {
            variableImage = Resources.Letter_V;
            iteratorImage = Resources.Letter_I;
            constantImage = Resources.Letter_C;
            notSetImage = Resources.Letter_N;
            referenceImage = Resources.Letter_R;
        }

        /// <summary>
        /// The menu starts as Variable, Constant, Not set. Bind may insert Iterator, append
        /// Reference, remove Constant or hide Not set.
        /// </summary>
        public ApiConnectorTypeOrScriptControl()
        {
            this.InitializeComponent();

            // Both editors exist before Bind, so BindTypeAndEmptyControl can bind them without
            // null checks.
            this.typeControl = new TypeControl() { BorderStyle = BorderStyle.None };
            this.emptyControl = new EmptyOrDefaultControl() { BorderStyle = BorderStyle.None, Enabled = false };

            //Configure buttons that will be used for selecting type.
            typeButton.SplitMenuStrip = new ContextMenuStrip();

            var variableItem = new ToolStripMenuItem
            {
                Image = variableImage,
                Text = "Variable"
            };
            variableItem.Click += this.variableItem_Click;
            typeButton.SplitMenuStrip.Items.Add(variableItem);

            var constantItem = new ToolStripMenuItem
            {
                Image = constantImage,
                Text = "Constant"
            };
            constantItem.Click += this.constantItem_Click;
            typeButton.SplitMenuStrip.Items.Add(constantItem);

            var emptyItem = new ToolStripMenuItem
            {
                Image = notSetImage,
                Text = "Not set",
            };
            emptyItem.Click += this.emptyItem_Click;
            typeButton.SplitMenuStrip.Items.Add(emptyItem);

            // Focus that lands on the split button is passed on to whichever editor is visible.
            typeButton.Enter += this.typeButton_Enter;
        }

        private void typeButton_Enter(object sender, EventArgs e)
        {
            this.FocusVisibleControl();
        }

        /// <summary>
        /// Each mode handler sets Mode first, raises ValueChanged, then swaps the editor, so
        /// listeners see the new mode before the panel changes.
        /// </summary>
        private void variableItem_Click(object sender, EventArgs e)
        {
            this.InputParameter.Mode = RuntimeMode.Variable;
            this.ValueChanged?.Invoke(this, EventArgs.Empty);
            this.ShowControl(browserControl);
        }       
        
        private void iteratorItem_Click(object sender, EventArgs e)
        {
            this.InputParameter.Mode = RuntimeMode.Iterator;
            this.ValueChanged?.Invoke(this, EventArgs.Empty);
            this.ShowControl(iteratorBrowserControl);
        }

        /// <summary>
        /// Same precedence as the Constant case in Bind, so a flagged enum or time parameter never
        /// gets the generic constant editor.
        /// </summary>
        private void constantItem_Click(object sender, EventArgs e)
        {
            this.InputParameter.Mode = RuntimeMode.Constant;
            this.ValueChanged?.Invoke(this, EventArgs.Empty);
            if (this.flaggedEnumControl != null)
            {
                this.ShowControl(this.flaggedEnumControl);
                return;
            }
            if (this.timeControl != null)
            {
                this.ShowControl(this.timeControl);
                return;
            }
            this.ShowControl(this.typeControl);
        }

        private void emptyItem_Click(object sender, EventArgs e)
        {
            this.InputParameter.Mode = RuntimeMode.None;
            this.ValueChanged?.Invoke(this, EventArgs.Empty);
            this.ShowControl(this.emptyControl);
        }

        /// <summary>
        /// Reachable only when Bind created referenceControl and added the Reference item.
        /// </summary>
        private void refItem_Click(object sender, EventArgs e)
        {
            this.InputParameter.Mode = RuntimeMode.ConfigurationMapping;
            this.ShowControl(this.referenceControl);
        }

        /// <summary>
        /// Throws ArgumentNullException for a null runtime value. The metadata is dereferenced at
        /// once, so it must not be null either. Later steps depend on the earlier ones: the extra
        /// editors are built, the menu is shaped, and only then is the stored mode shown.
        /// </summary>
        public void Bind(InputParameterRuntimeValue inputParameterRuntimeValue, Elberix.Connector.ApiConnector.Shared.Metadata.Model.InputParameterMetadata inputParameter, WorkflowVariableCollection variableSpace, VariableUsage scope)
        {
            this.InputParameter = inputParameterRuntimeValue ?? throw new ArgumentNullException(nameof(inputParameterRuntimeValue));
            InputParameterMetadata = inputParameter;

            // The mapping panel on the right is shown only for complex parameter types.
            panelWithMappingButton.Visible = InputParameterMetadata.Type == VariableType.Complex;

            this.Scope = scope;

            if (inputParameter.AllowedValuesCanBeMultiple)
            {
                this.flaggedEnumControl = new FlaggedEnumControl(inputParameter, inputParameterRuntimeValue);
            }
            // A substring match, so a nullable wrapper whose name contains the TimeOfDay type also
            // gets the time editor.
            if (inputParameter.DotNetTypeName.Contains("Microsoft.OData.Edm.TimeOfDay"))
            {
                this.timeControl = new TimeControl(this.UpdateValue);
            }

            this.browserControl = new VariableBrowserWrapper(variableSpace, inputParameter, this.VariableReferenceChanged);
            // An iterator is offered only for simple parameters with a scope. The scope is
            // resolved in variableSpace, and the children of that complex variable become the
            // iterator's variable space.
            if (scope!= null && inputParameter.Type == VariableType.Simple)
            {
                try
                {
                    WorkflowVariableCollection scopeChildren = new WorkflowVariableCollection(scope.ResolveVariable(variableSpace).AsComplex().Children);
                    this.iteratorBrowserControl = new VariableBrowserWrapper(scopeChildren, inputParameter, this.VariableReferenceChanged);
                    var iteratorItem = new ToolStripMenuItem
                    {
                        Image = iteratorImage,
                        Text = "Iterator"
                    };
                    iteratorItem.Click += this.iteratorItem_Click;
                    // Index 1 places Iterator directly after Variable and before Constant.
                    typeButton.SplitMenuStrip.Items.Insert(1, iteratorItem);
                }
                catch
                {
                }
            }
            if (this.InputParameterMetadata.CanBeConfigurationReference)
            {
                this.referenceControl = new ConnectorConfigReferenceControl();
                var referenceItem = new ToolStripMenuItem
                {
                    Image = referenceImage,
                    Text = "Reference to connector configuration"
                };
                referenceItem.Click += this.refItem_Click;
                typeButton.SplitMenuStrip.Items.Add(referenceItem);
            }

            // Binds typeControl before the string check below, which inspects typeControl's first
            // hosted child.
            this.BindTypeAndEmptyControl();
            this.UpdateDisplayedText();

            // When the constant editor is a string editor but the declared type is not
            // System.String, the Constant item is removed. This includes a name Type.GetType
            // cannot resolve, which returns null and so differs from typeof(string). Such a name
            // fell back to string in BindTypeAndEmptyControl.
            if (this.typeControl?.Instance?.Controls[0] is StringControl stringControl)
            {
                if (Type.GetType(inputParameter.DotNetTypeName) != typeof(string))
                {
                    for (int i = 0; i < typeButton.SplitMenuStrip.Items.Count; i++)
                    {
                        if (typeButton.SplitMenuStrip.Items[i].Text == "Constant")
                        {
                            // The i-- keeps the index on the item that slid into the removed slot,
                            // so every item titled Constant is removed.
                            typeButton.SplitMenuStrip.Items.RemoveAt(i--);
                        }
                    }
                }
                stringControl.IsPassword = inputParameter.IsProtected;
            }

            // A parameter with allowed values and no Nullable in its type name hides the Not set
            // item. The item stays in the menu, and a stored None mode still shows emptyControl
            // below.
            if (InputParameterMetadata.AllowedValues.Any() && !InputParameterMetadata.DotNetTypeName.Contains("Nullable"))
            {
                var notSetButton = typeButton.SplitMenuStrip.Items.OfType<ToolStripMenuItem>().FirstOrDefault(t => t.Text == "Not set");
                if (notSetButton != null)
                {
                    notSetButton.Visible = false;
                }
            }

            // Shows the editor matching the stored mode, loading the stored value or mapping
            // expression into it silently.
            switch (InputParameter.Mode)
            {
                case RuntimeMode.None:
                    this.ShowControl(emptyControl);
                    break;
                // Any exception while loading the constant, such as an unparsable time, shows
                // emptyControl and leaves Mode as Constant. The flagged editor reads the value in
                // its own constructor, so it needs no SetValue.
                case RuntimeMode.Constant:
                    try
                    {
                        if (this.flaggedEnumControl != null)
                        {
                            this.ShowControl(this.flaggedEnumControl);
                        }
                        else if (this.timeControl != null)
                        {
                            this.timeControl.SetValue(this.InputParameter.Value, true);
                            this.ShowControl(this.timeControl);
                        }
                        else
                        {
                            this.typeControl.SetValue(this.InputParameter.Value, true);
                            this.ShowControl(this.typeControl);
                        }
                    }
                    catch
                    {
                        this.ShowControl(this.emptyControl);
                    }
                    break;
                case RuntimeMode.Iterator:
                    // Needs both a scope and a built iterator browser. The expression is loaded
                    // into both browsers, so switching to Variable shows the same path.
                    if (this.Scope != null && this.iteratorBrowserControl != null)
                    {
                        if (!string.IsNullOrEmpty(this.InputParameter.MappingExpression))
                        {
                            this.browserControl.SetValue(this.InputParameter.MappingExpression, true);
                            this.iteratorBrowserControl.SetValue(this.InputParameter.MappingExpression, true);
                        }
                        this.ShowControl(this.iteratorBrowserControl);
                    }
                    else
                    {
                        this.ShowControl(this.emptyControl);
                    }
                    break;
                case RuntimeMode.Variable:
                    if (!string.IsNullOrEmpty(this.InputParameter.MappingExpression))
                    {
                        this.browserControl.SetValue(this.InputParameter.MappingExpression, true);
                    }
                    this.ShowControl(this.browserControl);
                    break;
                // referenceControl is null when the metadata disallows references.
                // ShowControl(null) then only clears visibleControl and leaves the panel as it
                // was.
                case RuntimeMode.ConfigurationMapping:
                    this.ShowControl(this.referenceControl);
                    break;
                default:
                    this.ShowControl(emptyControl);
                    break;
            }
        }

        private VariableUsage Scope { get; set; }

        /// <summary>
        /// Resolves the .NET type of the parameter and binds the constant editor and the not-set
        /// control to it. With allowed values, the constant editor is bound as an enum over a map
        /// of each value to itself. ToDictionary throws ArgumentException if an allowed value
        /// repeats.
        /// </summary>
        private void BindTypeAndEmptyControl()
        {
            List<string> suggestedValues = new List<string>();
            if (InputParameterMetadata.AllowedValues != null && InputParameterMetadata.AllowedValues.Length > 0)
            {
                var matches = InputParameterMetadata.AllowedValues;
                suggestedValues = new List<string>(matches ?? Enumerable.Empty<string>());
            }
            // The check is > 0, so only a name where the text follows something is rewritten. For
            // example, "System.Int32, System.Private.CoreLib" becomes "System.Int32, mscorlib".
            // This changes the metadata object itself, so the later Contains checks and the
            // Type.GetType in Bind see the rewritten name.
            if (InputParameterMetadata.DotNetTypeName.IndexOf("System.Private.CoreLib", StringComparison.OrdinalIgnoreCase) > 0)
            {
                InputParameterMetadata.DotNetTypeName = InputParameterMetadata.DotNetTypeName.Replace("System.Private.CoreLib", "mscorlib");
            }
            Type myType = Type.GetType(InputParameterMetadata.DotNetTypeName);

            // Substring matches. A Nullable wrapper around an OData Date or TimeOfDay is also
            // edited as DateTime, because the inner name appears inside the generic name.
            if (InputParameterMetadata.DotNetTypeName.Contains("Microsoft.OData.Edm.Date"))
            {
                myType = typeof(DateTime);
            }
            if (InputParameterMetadata.DotNetTypeName.Contains("Microsoft.OData.Edm.TimeOfDay"))
            {
                myType = typeof(DateTime);
            }
            // A type name that does not resolve falls back to string, for the constant editor and
            // the not-set control alike.
            if (myType == null)
            {
                myType = typeof(string);
            }
            if (suggestedValues.Count > 0)
            {
                typeControl.Bind(typeof(Enum), suggestedValues.ToDictionary(kv => (object)kv, kv => kv), this.UpdateValue);
            }
            else
            {
                var type = myType;
                // Only the constant editor gets the unwrapped type: Nullable<int> becomes int.
                // emptyControl below receives myType with the Nullable wrapper kept.
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    type = Nullable.GetUnderlyingType(type);
                }
                typeControl.Bind(type, suggestedValues.ToDictionary(kv => (object)kv, kv => kv), this.UpdateValue);
            }

            emptyControl.Bind(myType, suggestedValues, this.UpdateValue);
        }

        /// <summary>
        /// The variable browsers raise this with themselves as sender. A usage's string form is
        /// stored wrapped in braces. Mode is left unchanged here, and ValueChanged is raised even
        /// when no usage was read.
        /// </summary>
        private void VariableReferenceChanged(object sender, EventArgs eventArgs)
        {
            if (sender is VariableBrowserControl browserControl && browserControl.VariableUsage != null)
            {
                InputParameter.MappingExpression = "{" + browserControl.VariableUsage + "}";
            }

            this.ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only the variable browser is rebound. The iterator browser keeps the scope children it
        /// was built from, and a call before Bind throws.
        /// </summary>
        public void RebindVariableSpace(WorkflowVariableCollection variableSpace)
        {
            this.browserControl.ReassignVariableSpace(variableSpace);
        }

        /// <summary>
        /// Callback for typeControl, emptyControl and timeControl; it stores every value as a
        /// string. The Date check comes first. isScriptValue does not affect the result.
        /// </summary>
        private void UpdateValue(object value, bool isScriptValue)
        {
            if (value == null)
            {
                InputParameter.Value = null;
            }
            else if (InputParameterMetadata.DotNetTypeName.Contains("Microsoft.OData.Edm.Date"))
            {
                // A DateTime keeps only its date part as yyyy-MM-dd. Other values are parsed with
                // DateTime.Parse under the current culture. Text that does not parse is stored
                // unchanged.
                if (value is DateTime date)
                {
                    InputParameter.Value = date.ToString("yyyy-MM-dd");
                }
                else
                {
                    try
                    {
                        var parsedDate = DateTime.Parse(value.ToString());
                        InputParameter.Value = parsedDate.ToString("yyyy-MM-dd");
                    }
                    catch
                    {
                        InputParameter.Value = value.ToString();
                    }
                }
            }
            else if (InputParameterMetadata.DotNetTypeName.Contains("Microsoft.OData.Edm.TimeOfDay"))
            {
                // Same scheme for times: the date part is dropped, and the stored text is 24-hour
                // HH:mm:ss.
                if (value is DateTime time)
                {
                    InputParameter.Value = time.ToString("HH:mm:ss");
                }
                else
                {
                    try
                    {
                        var parsedTime = DateTime.Parse(value.ToString());
                        InputParameter.Value = parsedTime.ToString("HH:mm:ss");
                    }
                    catch
                    {
                        InputParameter.Value = value.ToString();
                    }
                }
            }
            else
            {
                InputParameter.Value = value.ToString();
            }

            // Raised after every store, including a null value.
            this.ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Hosts one editor. Controls.Clear removes the previous editor without disposing it, so it
        /// can be shown again later.
        /// </summary>
        private void ShowControl(ITypeControl control)
        {
            if (control == null)
            {
                this.visibleControl = null;
                return;
            }

            this.visibleControl = control;

            typeControlPanel.Controls.Clear();
            typeControlPanel.Controls.Add(this.visibleControl.Instance);
            this.visibleControl.Instance.Dock = DockStyle.Fill;
            // With exactly one child, that child's border is removed through any public
            // BorderStyle property, and the child is centred vertically. For example, a 21-pixel
            // panel with a 15-pixel child gets a top padding of (21 - 15) / 2 = 3.
            if (this.visibleControl.Instance.Controls.Count == 1)
            {
                var visibleControlsControl = this.visibleControl.Instance.Controls[0];
                var bsPropertyInfo = visibleControlsControl.GetType().GetProperty("BorderStyle");
                if (bsPropertyInfo != null)
                {
                    bsPropertyInfo.SetValue(visibleControlsControl, BorderStyle.None);
                }
                typeControlPanel.Padding = new Padding(3, (typeControlPanel.Height - visibleControlsControl.Height) / 2, 0, 0);
            }
            else if (control != this.flaggedEnumControl)
            {
                typeControlPanel.Padding = new Padding(3);
            }

            this.SetTypeButtonImage();
            this.FocusVisibleControl();
        }

        /// <summary>
        /// Called only after visibleControl is set to a non-null editor, so the first check cannot
        /// match a null iteratorBrowserControl. Iterator is tested first because the iterator
        /// browser is also a VariableBrowserWrapper and would otherwise get the variable image.
        /// </summary>
        private void SetTypeButtonImage()
        {
            if (this.visibleControl == this.iteratorBrowserControl)
            {
                this.typeButton.Image = iteratorImage;
                return;
            }
            if (this.visibleControl is VariableBrowserWrapper)
            {
                this.typeButton.Image = variableImage;                
            }
            if (this.visibleControl is TypeControl)
            {
                this.typeButton.Image = constantImage;
            }
            if (this.visibleControl is FlaggedEnumControl || this.visibleControl is TimeControl)
            {
                this.typeButton.Image = constantImage;
            }
            if (this.visibleControl is EmptyOrDefaultControl)
            {
                this.typeButton.Image = notSetImage;
            }
            if (this.visibleControl is ConnectorConfigReferenceControl)
            {
                this.typeButton.Image = referenceImage;
            }
        }

        private void FocusVisibleControl()
        {
            this.visibleControl?.SetFocus();
        }

        /// <summary>
        /// A fixed bold-italic label for the reference mode. SetValue ignores its input, and the
        /// label's text matches the inactive summary for this mode.
        /// </summary>
        class ConnectorConfigReferenceControl : ITypeControl
        {
            private readonly Label control = new Label
            {
                Dock = DockStyle.Fill,
                Text = "Specified in connector configuration",
                Font = new System.Drawing.Font("Segoe UI", 8.25F, FontStyle.Bold | FontStyle.Italic)
            };

            public void SetValue(object currentValue, bool silent)
            {
                
            }

            public void SetFocus()
            {
                this.control.Focus();
            }

            public Control Instance => this.control;
        }

        /// <summary>
        /// Adapts VariableBrowserControl to ITypeControl. It keeps the variable space and type so
        /// later rebinds reuse them.
        /// </summary>
        class VariableBrowserWrapper : ITypeControl
        {
            private readonly Elberix.Connector.UI.TaskConfiguration.Controls.VariableBrowserControl browserControl;
            private readonly VariableType variableType;
            private WorkflowVariableCollection variableSpace;

            public VariableBrowserWrapper(WorkflowVariableCollection variableSpace, InputParameterMetadata meta, EventHandler variableReferenceChanged)
            {
                this.variableSpace = variableSpace;
                
                this.browserControl = new VariableBrowserControl();
                this.browserControl.Bind(variableSpace, null, false, meta.Type);

                this.variableType = meta.Type;
                this.browserControl.VariableReferenceChanged += variableReferenceChanged;
            }

            /// <summary>
            /// Passes the browser's current VariableUsage back in, so the selection survives the
            /// new variable space when it can be bound there.
            /// </summary>
            public void ReassignVariableSpace(WorkflowVariableCollection variableSpace)
            {
                this.variableSpace = variableSpace;
                this.browserControl.Bind(this.variableSpace, this.browserControl.VariableUsage, false, this.variableType);
            }

            public void SetValue(object currentValue, bool silent)
            {
                // Trim strips the braces that VariableReferenceChanged adds: "{A.B}" becomes "A.B"
                // before parsing with the stored type. A null currentValue throws, and Bind calls
                // this only with a non-empty expression.
                this.browserControl.Bind(this.variableSpace, VariableUsage.Parse(currentValue.ToString().Trim('{','}'), this.variableType), false, this.variableType);
            }

            public void SetFocus()
            {
                this.browserControl.Focus();
            }

            public Control Instance => this.browserControl;
        }

        /// <summary>
        /// Constant editor for parameters whose allowed values can be combined. It shows the
        /// current comma-separated value in a grey label next to an EDIT button. It writes the
        /// shared runtime value object directly rather than through UpdateValue.
        /// </summary>
        class FlaggedEnumControl : ITypeControl
        {
            private readonly InputParameterMetadata inputParameterMetadata;
            private readonly InputParameterRuntimeValue runtimeValue;
            private readonly Panel panel;
            private readonly Label label;

            public FlaggedEnumControl(InputParameterMetadata inputParameterMetadata, InputParameterRuntimeValue inputParameterDescription)
            {
                this.inputParameterMetadata = inputParameterMetadata;
                this.runtimeValue = inputParameterDescription;
                this.panel = new Panel() { BackColor = System.Drawing.Color.White, Height = 26 };
                this.label = new Label
                {
                    Font = new System.Drawing.Font("Segoe UI", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0),
                    ForeColor = System.Drawing.Color.Gray,
                    Dock = DockStyle.Fill,
                    AutoSize = false,
                    TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                    Text = this.runtimeValue.Value?.ToString() ?? string.Empty
                };
                var editButton = GetTextOnlyButton();
                this.panel.Controls.Add(this.label);
                this.panel.Controls.Add(editButton);
                editButton.Click += this.OnEditButtonClick;
            }

            /// <summary>
            /// Opens a borderless popup list under the panel, 20 pixels to its left.
            /// </summary>
            private void OnEditButtonClick(object sender, EventArgs args)
            {
                CheckedListBox checkedList = new CheckedListBox()
                {
                    Margin = Padding.Empty,
                    CheckOnClick = true,
                    Dock = DockStyle.Fill
                };
                string[] existingValues = new string[0];
                if (this.runtimeValue.Value != null)
                {
                    // The stored value is split on commas and trimmed. For example, "A, B"
                    // pre-checks the allowed values "A" and "B", matched exactly and
                    // case-sensitively.
                    existingValues = this.runtimeValue.Value.ToString().Split(new[] { ',' }).Select(s => s.Trim()).ToArray();
                }
                foreach (string possibleValue in this.inputParameterMetadata.AllowedValues)
                {
                    checkedList.Items.Add(possibleValue, existingValues.Contains(possibleValue));
                }
                Form checkedListForm = new Form
                {
                    FormBorderStyle = FormBorderStyle.FixedSingle,
                    StartPosition = FormStartPosition.Manual,
                    ShowInTaskbar = false,
                    ControlBox = false,
                    ShowIcon = false,
                    Width = panel.Width,
                    Height = 150,
                    BackColor = System.Drawing.Color.White,
                    Margin = Padding.Empty
                };
                Panel bottomPanel = new Panel()
                {
                    Dock = DockStyle.Bottom,
                    BackColor = System.Drawing.Color.White,
                    Height = 23, 
                    Margin = Padding.Empty
                };
                var closeButton = GetTextOnlyButton("CLOSE");
                closeButton.Click += (sender2, args2) =>
                {
                    checkedListForm.Close();
                };
                bottomPanel.Controls.Add(closeButton);
                // The height is the list's preferred height plus the 23-pixel bottom bar and 20
                // pixels, capped at 200, so long lists scroll.
                int requiredHeightOfForm = checkedList.PreferredHeight + bottomPanel.Height + 20;
                checkedListForm.Height = Math.Min(requiredHeightOfForm, 200);
                checkedListForm.SetDesktopLocation(panel.PointToScreen(panel.Location).X -20, panel.PointToScreen(panel.Location).Y + panel.Height);
                // Clicking elsewhere closes the popup, and so does CLOSE. Either way the checked
                // items are saved in FormClosed.
                checkedListForm.Deactivate += (o, eventArgs) => { checkedListForm.Close(); };
                checkedListForm.FormClosed += (o, eventArgs) =>
                {
                    if (checkedList.CheckedItems.Count > 0)
                    {
                        // Checked items are joined with a bare comma, so A and B become "A,B".
                        // With nothing checked an empty string is stored, not null.
                        this.runtimeValue.Value = string.Join(",", checkedList.CheckedItems.OfType<string>());
                    }
                    else
                    {
                        this.runtimeValue.Value = "";
                    }
                    this.label.Text = this.runtimeValue.Value?.ToString();
                };
                checkedListForm.Controls.Add(checkedList);
                checkedListForm.Controls.Add(bottomPanel);
                checkedListForm.Show();
            }

            /// <summary>
            /// Both members are empty. The label is filled from the runtime value in the
            /// constructor and refreshed when the popup closes.
            /// </summary>
            public void SetValue(object currentValue, bool silent)
            {

            }

            public void SetFocus()
            {

            }

            public Control Instance => this.panel;
        }

        /// <summary>
        /// Builds the small flat text buttons used for EDIT and CLOSE, 40 by 23 and docked to the
        /// right.
        /// </summary>
        internal static TextOnlyButton GetTextOnlyButton(string text = "EDIT")
        {
            return new TextOnlyButton()
            {
                ActiveForeColor = System.Drawing.Color.FromArgb(((byte)(0)), ((byte)(0)), ((byte)(64))),
                DisabledForeColor = System.Drawing.Color.LightGray,
                DrawLines = false,
                Font = new System.Drawing.Font("Segoe UI", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0),
                ForeColor = System.Drawing.Color.Gray,
                HoverForeColor = System.Drawing.Color.FromArgb(((byte)(0)), ((byte)(192)), ((byte)(192))),
                SelectedTab = false,
                Size = new System.Drawing.Size(40, 23),
                Text = text,
                Dock = DockStyle.Right,
            };
        }

        /// <summary>
        /// Disposes designer components, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out two full-size panels on top of each other. The inactive one holds the summary
        /// label. The active one puts typeButton on the left and the mapping panel on the right,
        /// and typeControlPanel fills the space between. The active panel starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ApiConnectorTypeOrScriptControl));
            this.typeControlPanel = new Panel();
            this.typeButton = new SplitButton();
            this.panelWhileNotActive = new Panel();
            this.labelCurrentValue = new Label();
            this.panelWhileActive = new Panel();
            this.panelWithMappingButton = new Panel();
            this.panelWhileNotActive.SuspendLayout();
            this.panelWhileActive.SuspendLayout();
            this.SuspendLayout();
            // 
            // typeControlPanel
            // 
            this.typeControlPanel.Dock = DockStyle.Fill;
            this.typeControlPanel.Location = new System.Drawing.Point(40, 0);
            this.typeControlPanel.Margin = new Padding(0);
            this.typeControlPanel.Name = "typeControlPanel";
            this.typeControlPanel.Padding = new Padding(2, 3, 2, 3);
            this.typeControlPanel.Size = new System.Drawing.Size(274, 21);
            this.typeControlPanel.TabIndex = 2;
            // 
            // typeButton
            // 
            this.typeButton.AutoSize = true;
            this.typeButton.BackColor = System.Drawing.Color.White;
            this.typeButton.Dock = DockStyle.Left;
            this.typeButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.typeButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.MediumTurquoise;
            this.typeButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.PaleTurquoise;
            this.typeButton.FlatStyle = FlatStyle.Flat;
            this.typeButton.Image = (Image)resources.GetObject("typeButton.Image");
            this.typeButton.Location = new System.Drawing.Point(0, 0);
            this.typeButton.Name = "typeButton";
            this.typeButton.Size = new System.Drawing.Size(40, 21);
            this.typeButton.TabIndex = 1;
            this.typeButton.UseVisualStyleBackColor = false;
            // 
            // panelWhileNotActive
            // 
            this.panelWhileNotActive.BackColor = System.Drawing.Color.White;
            this.panelWhileNotActive.Controls.Add(this.labelCurrentValue);
            this.panelWhileNotActive.Dock = DockStyle.Fill;
            this.panelWhileNotActive.Location = new System.Drawing.Point(0, 0);
            this.panelWhileNotActive.Margin = new Padding(0);
            this.panelWhileNotActive.Name = "panelWhileNotActive";
            this.panelWhileNotActive.Size = new System.Drawing.Size(374, 21);
            this.panelWhileNotActive.TabIndex = 3;
            // 
            // labelCurrentValue
            // 
            this.labelCurrentValue.Dock = DockStyle.Fill;
            this.labelCurrentValue.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.labelCurrentValue.Location = new System.Drawing.Point(0, 0);
            this.labelCurrentValue.Margin = new Padding(2, 0, 2, 0);
            this.labelCurrentValue.Name = "labelCurrentValue";
            this.labelCurrentValue.Size = new System.Drawing.Size(374, 21);
            this.labelCurrentValue.TabIndex = 1;
            this.labelCurrentValue.Text = "label1";
            this.labelCurrentValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelCurrentValue.Click += this.textBoxContainerCurrentValue_Enter;
            this.labelCurrentValue.Enter += this.textBoxContainerCurrentValue_Enter;
            // 
            // panelWhileActive
            // 
            this.panelWhileActive.Controls.Add(this.typeControlPanel);
            this.panelWhileActive.Controls.Add(this.panelWithMappingButton);
            this.panelWhileActive.Controls.Add(this.typeButton);
            this.panelWhileActive.Dock = DockStyle.Fill;
            this.panelWhileActive.Location = new System.Drawing.Point(0, 0);
            this.panelWhileActive.Margin = new Padding(0);
            this.panelWhileActive.Name = "panelWhileActive";
            this.panelWhileActive.Size = new System.Drawing.Size(374, 21);
            this.panelWhileActive.TabIndex = 1;
            this.panelWhileActive.Visible = false;
            this.panelWhileActive.Leave += this.panelWhileActive_Leave;
            // 
            // panelWithMappingButton
            // 
            this.panelWithMappingButton.Dock = DockStyle.Right;
            this.panelWithMappingButton.Location = new System.Drawing.Point(314, 0);
            this.panelWithMappingButton.Name = "panelWithMappingButton";
            this.panelWithMappingButton.Padding = new Padding(9, 0, 0, 0);
            this.panelWithMappingButton.Size = new System.Drawing.Size(60, 21);
            this.panelWithMappingButton.TabIndex = 0;
            // 
            // ApiConnectorTypeOrScriptControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelWhileActive);
            this.Controls.Add(this.panelWhileNotActive);
            this.Margin = new Padding(0);
            this.Name = "ApiConnectorTypeOrScriptControl";
            this.Size = new System.Drawing.Size(374, 21);
            this.Enter += this.textBoxContainerCurrentValue_Enter;
            this.Leave += this.panelWhileActive_Leave;
            this.panelWhileNotActive.ResumeLayout(false);
            this.panelWhileActive.ResumeLayout(false);
            this.panelWhileActive.PerformLayout();
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Leaving swaps back to the summary label and refreshes its text from the current mode and
        /// value.
        /// </summary>
        private void panelWhileActive_Leave(object sender, EventArgs e)
        {
            this.panelWhileActive.Visible = false;
            this.UpdateDisplayedText();
            this.panelWhileNotActive.Visible = true;
        }

        /// <summary>
        /// Resets the label to regular black on each call, so the italic, bold or red of an earlier
        /// mode does not carry over.
        /// </summary>
        private void UpdateDisplayedText()
        {
            Font normalFont = this.labelCurrentValue.Font;
            this.labelCurrentValue.Font = new System.Drawing.Font(normalFont.FontFamily, normalFont.Size, FontStyle.Regular);
            this.labelCurrentValue.ForeColor = System.Drawing.Color.Black;

            switch (this.InputParameter.Mode)
            {
                case RuntimeMode.Variable:
                    this.labelCurrentValue.Text = this.InputParameter.MappingExpression ?? string.Empty;
                    break;
                case RuntimeMode.Iterator:
                    if (this.Scope == null)
                    {
                        this.labelCurrentValue.ForeColor = System.Drawing.Color.Red;
                        this.labelCurrentValue.Text = "Invalid iterator for mapping";
                    }
                    else
                    {
                        // Shows the full path under the scope. If the scope's string form is
                        // Orders and the expression is "{Id}", the label reads "{Orders.Id}".
                        this.labelCurrentValue.Text = "{" + this.Scope + "." + (this.InputParameter.MappingExpression ?? string.Empty).Trim('{');
                    }

                    break;
                case RuntimeMode.None:
                    this.labelCurrentValue.Text = "Not set";
                    this.labelCurrentValue.Font = new System.Drawing.Font(normalFont.FontFamily, normalFont.Size, FontStyle.Italic);
                    break;
                case RuntimeMode.Constant:

                    // For protected values, the bullet count, 5 to 24, is drawn at random on each
                    // call, so it bears no relation to the value's length.
                    this.labelCurrentValue.Text = InputParameterMetadata.IsProtected ? "".PadLeft(new Random().Next(5, 25), '•') : this.InputParameter.Value != null ? this.InputParameter.Value.ToString() : string.Empty;
                    break;
                case RuntimeMode.ConfigurationMapping:
                    this.labelCurrentValue.Font = new System.Drawing.Font(normalFont.FontFamily, normalFont.Size, FontStyle.Bold | FontStyle.Italic);
                    this.labelCurrentValue.Text = "Specified in connector configuration";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clicking or entering the summary swaps in the active panel and moves focus into the
        /// visible editor.
        /// </summary>
        private void textBoxContainerCurrentValue_Enter(object sender, EventArgs e)
        {
            this.panelWhileActive.Visible = true;
            this.panelWhileNotActive.Visible = false;
            this.Focus();
            this.FocusVisibleControl();
        }
        /// <summary>
        /// Time-only picker with a spinner and a checkbox. Unchecked means no value. The
        /// parameterless constructor sets no callback, so its changes go nowhere.
        /// </summary>
        public class TimeControl : DateTimePicker, ITypeControl
        {
            private object value = null;
            private readonly TypeControlValueChanged changeAction;

            public TimeControl()
            {
                this.ShowUpDown = true;
                this.Format = System.Windows.Forms.DateTimePickerFormat.Time;
                this.ValueChanged += this.DateTimeControl_ValueChanged;
                this.ShowCheckBox = true;
                this.Checked = false;
            }            
            
            public TimeControl(TypeControlValueChanged changed)
            {
                this.ShowUpDown = true;
                this.Format = System.Windows.Forms.DateTimePickerFormat.Time;
                this.changeAction = changed;
                this.ValueChanged += this.DateTimeControl_ValueChanged;
                this.ShowCheckBox = true;
                this.Checked = false;
            }

            public Control Instance => this;
            /// <summary>
            /// A null value leaves the picker unchanged. When silent, the handler is detached while
            /// Checked and Value are set, so loading a value does not report back. DateTime.Parse
            /// throws FormatException on bad text, which Bind turns into emptyControl.
            /// </summary>
            public void SetValue(object currentValue, bool silent)
            {
                this.value = currentValue;
                if (this.value == null)
                {
                    return;
                }
                
                if (silent)
                {
                    this.ValueChanged -= this.DateTimeControl_ValueChanged;
                }
                this.Checked = true;
                this.Value = DateTime.Parse(this.value.ToString()); 
                if (silent)
                {
                    this.ValueChanged += this.DateTimeControl_ValueChanged;
                }
            }

            /// <summary>
            /// Each focus also pushes the current value through the callback, including the focus
            /// from ShowControl. While value is null, this stores null in InputParameter.Value.
            /// </summary>
            public void SetFocus()
            {
                this.Focus();
                this.UpdateValue();
            }

            private void DateTimeControl_ValueChanged(object sender, EventArgs e)
            {
                // An unchecked box yields null, so clearing the checkbox clears the stored value.
                this.value = this.Checked ? this.Value : null;

                this.UpdateValue();
            }

            private void UpdateValue()
            {
                this.changeAction?.Invoke(this.value, false);
            }
        }
    }
}
