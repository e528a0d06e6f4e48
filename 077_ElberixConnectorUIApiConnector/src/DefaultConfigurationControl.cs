/*
 * Provides the editor control a host uses to configure one connector operation, which it stores as
 * an OperationRuntimeConfiguration. Initialize must run first, because most members read the task
 * field that it fills. Initialize decodes the stored Base64 configuration and merges the
 * operation's input and output metadata with any saved runtime values into two trees. It binds
 * each tree to a property grid and shows any stored configuration issues in a bottom banner. Grid
 * edits, output omit toggles and iterator changes call StateHasChanged, which tells the host
 * whether the task is acceptable and what output type it has, but only when that summary changes.
 * Export writes the task back to Base64 with the current iterator and the issues that have not
 * been dismissed.
 */
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.ApiConnector.Shared.Extensions;
using Elberix.Connector.ApiConnector.Shared.Metadata;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.Shared.DesignTime.Responses;
using Elberix.Connector.UI.ApiConnector.Controls.PropertyGrid;
using Elberix.Connector.UI.Interop.Services;
using Elberix.Connector.UI.TaskConfiguration;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Elberix.Connector.Shared.DesignTime;

namespace Elberix.Connector.UI.ApiConnector
{
    /// <summary>
    /// One instance edits one task. The host gets the control through GetUIImplementation and reads
    /// the configuration back through Export and the query members.
    /// </summary>
    public class DefaultConfigurationControl : UserControl, ITaskEditor<Control>
    {
        /// <summary>
        /// The task under edit
        /// </summary>
        private OperationRuntimeConfiguration task;
        /// <summary>
        /// Progress feedback component.
        /// </summary>
        private IOperationProgressInfo progressForm;

        /// <summary>
        /// Service cache to minimize metadata requests
        /// </summary>
        private MetadataService metadataService;

        /// <summary>
        /// This is the client used to call host methods from the editor.
        /// </summary>
        private Shared.IServiceClient<IUIHostService> uiService;

        /// <summary>
        /// Initial settings for the task editing.
        /// </summary>
        private InitializeSettings initializeSettings;

        /// <summary>
        /// Types known to this environment.
        /// </summary>
        private IEnumerable<Type> knownTypes;

        /// <summary>
        /// Keep track of the last state update to avoid sending the same request again.
        /// </summary>
        private string lastSentStateChangedRequest = "";

        /// <summary>
        /// List of configuration issues
        /// </summary>
        private List<OperationConfigurationIssue> configurationIssues = new List<OperationConfigurationIssue>();


        /// <summary>
        /// Key-value pairs for selecting operation
        /// </summary>
        private Dictionary<string, string> operationSelectionUISettings;

        /// <summary>
        /// The id of the current connector. (config id)
        /// </summary>
        private Guid connectorId;

        /// <summary>
        /// A value set containing the available workflow variables that are valid for binding the currently chosen service.
        /// </summary>
        private WorkflowVariableCollection workflowVariables;

        /// <summary>
        /// The current issue that is displayed
        /// </summary>
        private OperationConfigurationIssue currentIssue;

        #region Designer

        /// <summary>
        /// Owns toolTip1 and errorProvider1, so disposing it in Dispose releases both.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TabControl tabControlInputOutput;
        private TabPage tabPageInput;
        private AmazingPropertyGrid parameterPropertyGrid;
        /// <summary>
        /// Hidden at design time; Initialize shows it only when the loaded operation offers
        /// iterator options other than None.
        /// </summary>
        private Panel panelIterator;
        private Elberix.Connector.UI.TaskConfiguration.Controls.VariableBrowserControl iteratorSelector;
        private TabPage tabPageOutput;
        private AmazingPropertyGrid outputPropertyGrid;
        private ToolTip toolTip1;
        private Panel panelIteratorOptions;
        private Label labelSelectedIteratorOptions;
        private Button buttonConfigureIteratorOptions;
        /// <summary>
        /// Orange issue banner. It is visible only while configurationIssues is not empty, and
        /// ConfigurationErrorResolved recomputes that after each removal.
        /// </summary>
        private Panel panelErrors;
        private LinkLabel linkLabelDismiss;
        private Panel panel16;
        private Panel panel17;
        private Label sqlWarningLabel;
        /// <summary>
        /// Holds the previous and next buttons. It is shown only when more than one issue remains,
        /// since with one issue there is nothing to step through.
        /// </summary>
        private Panel panelErrorNavigation;
        private Button buttonPrevError;
        private Button nextError;
        private ErrorProvider errorProvider1;
        private Panel panel1;
        private Label labelOutputIsTable;
        private CheckBox checkBoxODataBatch;

        /// <summary>
        /// Only builds the layout; the control has no task until the host calls Initialize.
        /// </summary>
        public DefaultConfigurationControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a Fill-docked tab control with Input and Output pages, and the issue
        /// banner docked to the bottom. The banner is added after the tab control, so WinForms
        /// docks it first and the tab fill takes the remaining space. The input page has a top
        /// iterator strip above the parameter grid; the output page has a bottom strip under the
        /// output grid. All event handlers are wired here, and the SuspendLayout/ResumeLayout pairs
        /// batch the layout work.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            tabControlInputOutput = new TabControl();
            tabPageInput = new TabPage();
            parameterPropertyGrid = new AmazingPropertyGrid();
            panelIterator = new Panel();
            iteratorSelector = new Elberix.Connector.UI.TaskConfiguration.Controls.VariableBrowserControl();
            panelIteratorOptions = new Panel();
            labelSelectedIteratorOptions = new Label();
            buttonConfigureIteratorOptions = new Button();
            tabPageOutput = new TabPage();
            outputPropertyGrid = new AmazingPropertyGrid();
            panel1 = new Panel();
            checkBoxODataBatch = new CheckBox();
            labelOutputIsTable = new Label();
            toolTip1 = new ToolTip(this.components);
            panelErrors = new Panel();
            sqlWarningLabel = new Label();
            linkLabelDismiss = new LinkLabel();
            panel16 = new Panel();
            panel17 = new Panel();
            panelErrorNavigation = new Panel();
            buttonPrevError = new Button();
            nextError = new Button();
            errorProvider1 = new ErrorProvider(this.components);
            Label label3 = new Label();
            tabControlInputOutput.SuspendLayout();
            tabPageInput.SuspendLayout();
            panelIterator.SuspendLayout();
            panelIteratorOptions.SuspendLayout();
            tabPageOutput.SuspendLayout();
            panel1.SuspendLayout();
            panelErrors.SuspendLayout();
            panel16.SuspendLayout();
            panelErrorNavigation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(errorProvider1)).BeginInit();
            SuspendLayout();
            // 
            // label3
            // 
            label3.Dock = DockStyle.Left;
            label3.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            label3.Location = new Point(0, 3);
            label3.Name = "label3";
            label3.Size = new Size(48, 24);
            label3.TabIndex = 10;
            label3.Text = "Iterator";
            label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tabControlInputOutput
            // 
            tabControlInputOutput.Controls.Add(tabPageInput);
            tabControlInputOutput.Controls.Add(tabPageOutput);
            tabControlInputOutput.Dock = DockStyle.Fill;
            tabControlInputOutput.ItemSize = new Size(200, 18);
            tabControlInputOutput.Location = new Point(0, 0);
            tabControlInputOutput.Name = "tabControlInputOutput";
            tabControlInputOutput.SelectedIndex = 0;
            tabControlInputOutput.Size = new Size(738, 523);
            tabControlInputOutput.SizeMode = TabSizeMode.Fixed;
            tabControlInputOutput.TabIndex = 5;
            // 
            // tabPageInput
            // 
            tabPageInput.Controls.Add(parameterPropertyGrid);
            tabPageInput.Controls.Add(panelIterator);
            tabPageInput.Location = new Point(4, 22);
            tabPageInput.Name = "tabPageInput";
            tabPageInput.Padding = new Padding(3);
            tabPageInput.Size = new Size(730, 497);
            tabPageInput.TabIndex = 0;
            tabPageInput.Text = "—— Input ——";
            tabPageInput.UseVisualStyleBackColor = true;
            // 
            // parameterPropertyGrid
            // 
            parameterPropertyGrid.AutoScroll = true;
            parameterPropertyGrid.BorderStyle = BorderStyle.FixedSingle;
            parameterPropertyGrid.CategoryComparer = null;
            parameterPropertyGrid.Dock = DockStyle.Fill;
            parameterPropertyGrid.FlowDirection = FlowDirection.TopDown;
            parameterPropertyGrid.Location = new Point(3, 33);
            parameterPropertyGrid.MinLabelWidth = 200;
            parameterPropertyGrid.Name = "parameterPropertyGrid";
            parameterPropertyGrid.PropertyGridAdapter = null;
            parameterPropertyGrid.Size = new Size(724, 461);
            parameterPropertyGrid.TabIndex = 2;
            parameterPropertyGrid.WrapContents = false;
            // 
            // panelIterator
            // 
            panelIterator.Controls.Add(iteratorSelector);
            panelIterator.Controls.Add(label3);
            panelIterator.Controls.Add(panelIteratorOptions);
            panelIterator.Dock = DockStyle.Top;
            panelIterator.Location = new Point(3, 3);
            panelIterator.Name = "panelIterator";
            panelIterator.Padding = new Padding(0, 3, 0, 3);
            panelIterator.Size = new Size(724, 30);
            panelIterator.TabIndex = 11;
            panelIterator.Visible = false;
            // 
            // iteratorSelector
            // 
            iteratorSelector.AllWhite = false;
            iteratorSelector.Dock = DockStyle.Fill;
            iteratorSelector.Location = new Point(48, 3);
            iteratorSelector.Name = "iteratorSelector";
            iteratorSelector.Size = new Size(322, 24);
            iteratorSelector.TabIndex = 9;
            toolTip1.SetToolTip(iteratorSelector, "Execute operation for each row in selected table");
            iteratorSelector.VariableReferenceChanged += iteratorSelector_VariableReferenceChanged;
            // 
            // panelIteratorOptions
            // 
            panelIteratorOptions.Controls.Add(labelSelectedIteratorOptions);
            panelIteratorOptions.Controls.Add(buttonConfigureIteratorOptions);
            panelIteratorOptions.Dock = DockStyle.Right;
            panelIteratorOptions.Location = new Point(370, 3);
            panelIteratorOptions.Name = "panelIteratorOptions";
            panelIteratorOptions.Size = new Size(354, 24);
            panelIteratorOptions.TabIndex = 11;
            // 
            // labelSelectedIteratorOptions
            // 
            labelSelectedIteratorOptions.AutoEllipsis = true;
            labelSelectedIteratorOptions.Dock = DockStyle.Fill;
            labelSelectedIteratorOptions.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            labelSelectedIteratorOptions.ForeColor = Color.Black;
            labelSelectedIteratorOptions.Location = new Point(0, 0);
            labelSelectedIteratorOptions.Name = "labelSelectedIteratorOptions";
            labelSelectedIteratorOptions.Size = new Size(286, 24);
            labelSelectedIteratorOptions.TabIndex = 1;
            labelSelectedIteratorOptions.Text = "asdfasd";
            labelSelectedIteratorOptions.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonConfigureIteratorOptions
            // 
            buttonConfigureIteratorOptions.Dock = DockStyle.Right;
            buttonConfigureIteratorOptions.Location = new Point(286, 0);
            buttonConfigureIteratorOptions.Name = "buttonConfigureIteratorOptions";
            buttonConfigureIteratorOptions.Size = new Size(68, 24);
            buttonConfigureIteratorOptions.TabIndex = 0;
            buttonConfigureIteratorOptions.Text = "...";
            buttonConfigureIteratorOptions.UseVisualStyleBackColor = true;
            buttonConfigureIteratorOptions.Click += buttonConfigureIteratorOptions_Click;
            // 
            // tabPageOutput
            // 
            tabPageOutput.Controls.Add(outputPropertyGrid);
            tabPageOutput.Controls.Add(panel1);
            tabPageOutput.Location = new Point(4, 22);
            tabPageOutput.Name = "tabPageOutput";
            tabPageOutput.Padding = new Padding(3);
            tabPageOutput.Size = new Size(730, 497);
            tabPageOutput.TabIndex = 1;
            tabPageOutput.Text = "—— Output ——";
            tabPageOutput.UseVisualStyleBackColor = true;
            // 
            // outputPropertyGrid
            // 
            outputPropertyGrid.AutoScroll = true;
            outputPropertyGrid.BorderStyle = BorderStyle.FixedSingle;
            outputPropertyGrid.CategoryComparer = null;
            outputPropertyGrid.Dock = DockStyle.Fill;
            outputPropertyGrid.FlowDirection = FlowDirection.TopDown;
            outputPropertyGrid.Location = new Point(3, 3);
            outputPropertyGrid.MinLabelWidth = 200;
            outputPropertyGrid.Name = "outputPropertyGrid";
            outputPropertyGrid.PropertyGridAdapter = null;
            outputPropertyGrid.Size = new Size(724, 458);
            outputPropertyGrid.TabIndex = 3;
            outputPropertyGrid.WrapContents = false;
            // 
            // panel1
            // 
            panel1.Controls.Add(checkBoxODataBatch);
            panel1.Controls.Add(labelOutputIsTable);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new Point(3, 461);
            panel1.Name = "panel1";
            panel1.Size = new Size(724, 33);
            panel1.TabIndex = 0;
            // 
            // checkBoxODataBatch
            // 
            checkBoxODataBatch.AutoSize = true;
            checkBoxODataBatch.Location = new Point(562, 10);
            checkBoxODataBatch.Name = "checkBoxODataBatch";
            checkBoxODataBatch.Size = new Size(127, 17);
            checkBoxODataBatch.TabIndex = 1;
            checkBoxODataBatch.Text = "OData batch record";
            checkBoxODataBatch.UseVisualStyleBackColor = true;
            checkBoxODataBatch.Visible = false;
            checkBoxODataBatch.CheckedChanged += checkBoxODataBatch_CheckedChanged;
            // 
            // labelOutputIsTable
            // 
            labelOutputIsTable.Dock = DockStyle.Left;
            labelOutputIsTable.Location = new Point(0, 0);
            labelOutputIsTable.Name = "labelOutputIsTable";
            labelOutputIsTable.Size = new Size(343, 33);
            labelOutputIsTable.TabIndex = 0;
            labelOutputIsTable.Text = "Output is a table of the above";
            labelOutputIsTable.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            labelOutputIsTable.Visible = false;
            // 
            // panelErrors
            // 
            panelErrors.BackColor = Color.Orange;
            panelErrors.Controls.Add(sqlWarningLabel);
            panelErrors.Controls.Add(linkLabelDismiss);
            panelErrors.Controls.Add(panel16);
            panelErrors.Controls.Add(panelErrorNavigation);
            panelErrors.Dock = DockStyle.Bottom;
            panelErrors.Location = new Point(0, 523);
            panelErrors.Name = "panelErrors";
            panelErrors.Size = new Size(738, 24);
            panelErrors.TabIndex = 6;
            panelErrors.Visible = false;
            // 
            // sqlWarningLabel
            // 
            sqlWarningLabel.AutoEllipsis = true;
            sqlWarningLabel.Dock = DockStyle.Fill;
            sqlWarningLabel.Font = new Font("Segoe UI", 8.25F);
            sqlWarningLabel.Location = new Point(0, 0);
            sqlWarningLabel.Margin = new Padding(2, 0, 2, 0);
            sqlWarningLabel.Name = "sqlWarningLabel";
            sqlWarningLabel.Size = new Size(622, 24);
            sqlWarningLabel.TabIndex = 1;
            sqlWarningLabel.Text = "Error: Invalid syntax, coloumn:3, line :8";
            sqlWarningLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // linkLabelDismiss
            // 
            linkLabelDismiss.Dock = DockStyle.Right;
            linkLabelDismiss.LinkBehavior = LinkBehavior.HoverUnderline;
            linkLabelDismiss.Location = new Point(622, 0);
            linkLabelDismiss.Name = "linkLabelDismiss";
            linkLabelDismiss.Size = new Size(58, 24);
            linkLabelDismiss.TabIndex = 4;
            linkLabelDismiss.TabStop = true;
            linkLabelDismiss.Text = "Dismiss";
            linkLabelDismiss.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            linkLabelDismiss.LinkClicked += linkLabelDismiss_LinkClicked;
            // 
            // panel16
            // 
            panel16.Controls.Add(panel17);
            panel16.Dock = DockStyle.Right;
            panel16.Location = new Point(680, 0);
            panel16.Name = "panel16";
            panel16.Padding = new Padding(1);
            panel16.Size = new Size(3, 24);
            panel16.TabIndex = 5;
            // 
            // panel17
            // 
            panel17.BackColor = Color.Black;
            panel17.Location = new Point(22, -77);
            panel17.Name = "panel17";
            panel17.Size = new Size(200, 100);
            panel17.TabIndex = 0;
            // 
            // panelErrorNavigation
            // 
            panelErrorNavigation.Controls.Add(buttonPrevError);
            panelErrorNavigation.Controls.Add(nextError);
            panelErrorNavigation.Dock = DockStyle.Right;
            panelErrorNavigation.Location = new Point(683, 0);
            panelErrorNavigation.Name = "panelErrorNavigation";
            panelErrorNavigation.Size = new Size(55, 24);
            panelErrorNavigation.TabIndex = 2;
            // 
            // buttonPrevError
            // 
            buttonPrevError.Dock = DockStyle.Right;
            buttonPrevError.FlatAppearance.BorderColor = Color.Orange;
            buttonPrevError.FlatAppearance.MouseDownBackColor = Color.DarkOrange;
            buttonPrevError.FlatAppearance.MouseOverBackColor = Color.DarkOrange;
            buttonPrevError.FlatStyle = FlatStyle.Flat;
            buttonPrevError.Font = new Font("Segoe UI", 8.25F);
            buttonPrevError.ForeColor = Color.Orange;
            buttonPrevError.Image = Properties.Resources.br_prev;
            buttonPrevError.Location = new Point(9, 0);
            buttonPrevError.Margin = new Padding(2);
            buttonPrevError.Name = "buttonPrevError";
            buttonPrevError.Size = new Size(23, 24);
            buttonPrevError.TabIndex = 11;
            buttonPrevError.UseVisualStyleBackColor = true;
            buttonPrevError.Click += buttonPrevError_Click;
            // 
            // nextError
            // 
            nextError.Dock = DockStyle.Right;
            nextError.FlatAppearance.BorderColor = Color.Orange;
            nextError.FlatAppearance.MouseDownBackColor = Color.DarkOrange;
            nextError.FlatAppearance.MouseOverBackColor = Color.DarkOrange;
            nextError.FlatStyle = FlatStyle.Flat;
            nextError.Font = new Font("Segoe UI", 8.25F);
            nextError.ForeColor = Color.Orange;
            nextError.Image = Properties.Resources.br_next;
            nextError.Location = new Point(32, 0);
            nextError.Margin = new Padding(2);
            nextError.Name = "nextError";
            nextError.Size = new Size(23, 24);
            nextError.TabIndex = 10;
            nextError.TabStop = false;
            nextError.UseVisualStyleBackColor = true;
            nextError.Click += nextError_Click;
            // 
            // errorProvider1
            // 
            errorProvider1.ContainerControl = this;
            // 
            // DefaultConfigurationControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tabControlInputOutput);
            Controls.Add(panelErrors);
            Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Name = "DefaultConfigurationControl";
            Size = new Size(738, 547);
            tabControlInputOutput.ResumeLayout(false);
            tabPageInput.ResumeLayout(false);
            panelIterator.ResumeLayout(false);
            panelIteratorOptions.ResumeLayout(false);
            tabPageOutput.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            panelErrors.ResumeLayout(false);
            panel16.ResumeLayout(false);
            panelErrorNavigation.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(errorProvider1)).EndInit();
            ResumeLayout(false);
        }

        #endregion

        #region ITaskEditor implementation methods

        /// <summary>
        /// An interface to the editor object.
        /// </summary>
        /// <returns></returns>
        public Control GetUIImplementation()
        {
            // The control itself is the UI the host embeds.
            return this;
        }

        /// <summary>
        /// Initialize this editor with settings.
        /// </summary>
        /// <param name="settings"></param>
        public void Initialize(InitializeSettings settings)
        {
            // Kept for later reference; everything below derives its state from these settings.
            initializeSettings = settings;
            // The setting holds a type name. Reflection resolves it and calls the static getter of
            // its KnownTypes property, which is why the receiver passed to Invoke is null. These
            // types are then used for every Base64 round trip and by the metadata service.
            if (settings.EditorSettings.ContainsKey("KnownTypesRepository"))
            {
                var type = Type.GetType(settings.EditorSettings["KnownTypesRepository"]);
                knownTypes = type.GetProperty("KnownTypes").GetMethod.Invoke(null, null) as IEnumerable<Type>;
            }
            else
            {
                // Without a repository, serialization works with no extra known types.
                knownTypes = Enumerable.Empty<Type>();
            }

            progressForm = settings.OperationProgressInfo;
            uiService = settings.ServiceClient;

            operationSelectionUISettings = settings.EditorSettings;

            // The CacheMetadata edit setting is parsed with bool.Parse, with true passed as the
            // fallback. It decides whether the metadata service caches responses.
            metadataService = new MetadataService(uiService, operationSelectionUISettings.GetEditSettingValue("CacheMetadata", true, bool.Parse), knownTypes);

            connectorId = settings.ConnectorId;

            // create available variables collection
            this.workflowVariables = new WorkflowVariableCollection(settings.AvailableVariables);

            // A blank OperationInformation means no saved configuration, so the else branch starts
            // from an empty task.
            if (!string.IsNullOrWhiteSpace(settings.OperationInformation))
            {
                task = OperationRuntimeConfigurationUtils.FromBase64(settings.OperationInformation, knownTypes);

                // Re-wrapped as List instances so that later code can replace and append runtime
                // values, whatever collection type deserialization produced.
                task.InputRuntimeValues = new List<InputParameterRuntimeValue>(task.InputRuntimeValues);
                task.OutputRuntimeValues = new List<OutputParameterRuntimeValue>(task.OutputRuntimeValues);

                // With no operation chosen yet, both grids stay unbound, and IsAcceptable stays
                // false because the grid adapter is null.
                if (task.Operation != null)
                {
                    // ToList passes a snapshot, because the Load methods overwrite
                    // task.InputRuntimeValues and task.OutputRuntimeValues with the rebuilt trees.
                    LoadInputParameterControl(task.Operation.Inputs, task.InputRuntimeValues.ToList());
                    LoadOutputParameterControl(task.Operation.Outputs, task.OutputRuntimeValues.ToList());

                    // load variable set
                    this.iteratorSelector.Bind(this.workflowVariables, !string.IsNullOrEmpty(task.Iterator) ? new VariableUsage(VariableType.Table, task.Iterator.Split(VariableUsage.PathSeparator)) : null, true, Enumerable.Repeat(VariableType.Table, 1), false, false);
                }

                // Summarises the stored iterator options in the label beside the configure button.
                labelSelectedIteratorOptions.Text = IteratorUtils.GetIteratorOptionFullDescription(task.IteratorOptions);

            }
            else
            {
                // Pauses in an attached debugger when the editor opens with no stored
                // configuration; without a debugger this has no effect.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }


                // Empty lists rather than nulls, so Export and the output queries can enumerate
                // them safely.
                task = new OperationRuntimeConfiguration
                {
                    InputRuntimeValues = new List<InputParameterRuntimeValue>(),
                    OutputRuntimeValues = new List<OutputParameterRuntimeValue>()
                };

                // Binds the iterator picker with no current selection and only table variables
                // allowed.
                this.iteratorSelector.Bind(this.workflowVariables, null, true, VariableType.Table);
            }

            // Copies stored issues into a mutable list so that dismissing or resolving them can
            // remove entries. The first issue is shown, and the navigation buttons appear only for
            // two or more issues.
            if (task.OperationConfigurationIssues != null && task.OperationConfigurationIssues.Any())
            {
                configurationIssues = task.OperationConfigurationIssues.ToList();
                this.panelErrorNavigation.Visible = task.OperationConfigurationIssues.Length > 1;

                currentIssue = configurationIssues.First();
                // All trailing periods are trimmed before ". " is appended. For example, Message
                // "Key missing." with detail "Field A" shows "Key missing. Field A", and "Wait..."
                // becomes "Wait. " plus the detail.
                this.sqlWarningLabel.Text = currentIssue.Message.TrimEnd('.') + ". " + currentIssue.DetailedInformation;

                this.panelErrors.Visible = true;
                // Only CanBeDismissed and ManualInTaskUi issues offer the Dismiss link; other
                // recover actions cannot be cleared from this banner.
                this.linkLabelDismiss.Visible = currentIssue.RecoverAction == RecoverAction.CanBeDismissed || currentIssue.RecoverAction == RecoverAction.ManualInTaskUi;
            }

            // Reset first, so a task without an operation always leaves the iterator strip hidden.
            panelIterator.Visible = false;
            if (task.Operation != null)
            {
                panelIterator.Visible = task.Operation.AvailableIteratorOptions != IteratorOptions.None;
                // x & (x - 1) is zero when at most one flag bit is set. Flags 4 give 4 & 3 = 0,
                // which hides the button because there is no choice to make. Flags 6 give 6 & 5 =
                // 4, which keeps it. None (0) also gives 0, but the whole strip is hidden in that
                // case.
                if (((int)task.Operation.AvailableIteratorOptions & ((int)task.Operation.AvailableIteratorOptions - 1)) == 0)
                {
                    buttonConfigureIteratorOptions.Visible = false;
                }
            }

            // When output configuration is not supported, every child is removed and only the
            // parameter grid is re-added. It is still Fill-docked, so it takes the whole control,
            // and the tabs, iterator strip and issue banner disappear.
            if (!operationSelectionUISettings.GetEditSettingValue("SupportsOutputConfiguration", true, bool.Parse))
            {
                tabPageInput.Controls.Clear();
                this.Controls.Clear();
                this.Controls.Add(parameterPropertyGrid);
            }

            // Replaces the progress component taken from settings with a form owned by the host
            // window. The host window comes from the host handle, or from the active form when the
            // handle is zero; in that case the form also copies that form's icon, or null when no
            // form is active.
            if (settings.HostFormHandle != 0)
            {
                progressForm = new OperationProgressInfoForm(Control.FromHandle(new IntPtr(settings.HostFormHandle)));
            }
            else
            {
                progressForm = new OperationProgressInfoForm(Form.ActiveForm)
                {
                    Icon = Form.ActiveForm?.Icon
                };
            }

            // Subscribed only after the grids are loaded, so the initial load sends no state
            // change to the host.
            parameterPropertyGrid.PropertyChanged += (sender, o) =>
            {
                StateHasChanged();
            };
        }

        /// <summary>
        /// Inform the host UI about important state changes, essentially
        /// whether the task is acceptable and its output type.
        /// </summary>
        private void StateHasChanged()
        {
            // Nothing is reported until an operation is selected, because the request needs its
            // help link.
            if (task.Operation == null)
            {
                return;
            }

            // The dedupe key joins the help link, acceptability and output type. For example,
            // HelpLink "Orders", acceptable and Table give "OrdersTrueTable". Repeated edits that
            // keep the same key do not call the host.
            string key = task.Operation.HelpLink + IsAcceptable.ToString() + OutputType.ToString();

            if (key != lastSentStateChangedRequest)
            {
                // Sends the same three values that make up the key, so the key stays an exact
                // summary of the last request sent.
                uiService.Call(hostService => hostService.StateChanged(new StateChangeRequest
                {
                    HelpContext = task.Operation.HelpLink,
                    IsAcceptable = IsAcceptable,
                    RootOutputType = OutputType
                }));

                // Recorded only after the call returns. If Call throws, the key is not updated and
                // the next change sends the request again.
                lastSentStateChangedRequest = key;
            }
        }

        /// <summary>
        /// Export the configuration so that the editor can be closed
        /// </summary>
        public string Export()
        {
            // Before Initialize there is nothing to serialise, and the host receives an empty
            // string.
            if (task == null)
	        {
                return string.Empty;
	        }

            // Read from the picker at export time, with an empty string when no variable is
            // selected, so the saved iterator matches what the user sees.
            task.Iterator = this.iteratorSelector.VariableUsage?.ToString() ?? string.Empty;

            // Saves only the issues still in the working list, so dismissed or resolved issues do
            // not come back when the task is reopened.
            task.OperationConfigurationIssues = configurationIssues.ToArray();

            // Uses the same known types as Initialize, so the host can decode the string again on
            // the next Initialize.
            return task.ToBase64(knownTypes);
        }

        /// <summary>
        /// Indicates that this connector component has a configuration interface.
        /// </summary>
        public UIKind UIKind
        {
            get
            {
                return UIKind.Configure;
            }
        }

        /// <summary>
        /// Indicates that this operation is reversible which should be visualized on the control
        /// </summary>
        /// <returns></returns>
        public bool IsReversible
        {
            get
            {
                // An operation counts as reversible only when it is known and has no side effects;
                // with no operation the result is false.
                return task.Operation != null && !task.Operation.HasSideEffects;
            }
        }

        /// <summary>
        /// Indicates that this operation is a trigger which should be visualized on the control
        /// </summary>
        /// <returns></returns>
        public bool IsTrigger
        {
            get
            {
                // A type test, so it is false when Operation is null or is plain operation
                // metadata.
                return task.Operation is TriggerMetadata;
            }
        }


        public bool IsAcceptable
        {
            get
            {
                // Requires an operation, a bound input adapter, and every RuntimeValueItem in the
                // grid to be valid. Other grid items are ignored, and an operation with no input
                // items counts as acceptable, because All returns true on an empty sequence.
                return task.Operation != null && parameterPropertyGrid.PropertyGridAdapter != null && parameterPropertyGrid
                           .PropertyGridAdapter.AllItems
                           .OfType<RuntimeValueItem>()
                           .All(mi => mi.IsValid);
            }
        }

        /// <summary>
        /// Get the return type for the host iterator.
        /// </summary>
        /// <remarks>
        /// Mutliplicity and output type must be handled together.
        /// </remarks>
        /// <returns></returns>
        public VariableType OutputType
        {
            get
            {
                // Cases are checked in order, and any exception, including one from Convert, makes
                // the result Scalar.
                try
                {
                    if (task.Operation == null)
                    {
                        return VariableType.Scalar;
                    }

                    // An operation without outputs yields nothing to bind, so it reports Scalar.
                    if (!task.Operation.Outputs.Any())
                    {
                        return VariableType.Scalar;
                    }

                    // A selected iterator turns the result into one row per iteration, but only if
                    // at least one output is kept. If all outputs are omitted, the checks below
                    // still apply.
                    if (!string.IsNullOrWhiteSpace(this.iteratorSelector.VariableUsage?.ToString()))
                    {
                        if (task.OutputRuntimeValues.Any(orv => !orv.Omitted))
                        {
                            return VariableType.Table;
                        }
                    }

                    // With one output, its own type becomes the result unless it is omitted. Two
                    // or more outputs give Record.
                    if (task.Operation.Outputs.Count == 1)
                    {
                        // Assumes the first runtime value belongs to the single output. An empty
                        // list makes First throw, and the catch turns that into Scalar.
                        if (task.OutputRuntimeValues.First().Omitted)
                        {
                            return VariableType.Scalar;
                        }

                        return Convert(task.Operation.Outputs.First().Type);
                    }

                    return VariableType.Record;
                }
                catch
                {
                    return VariableType.Scalar;
                }

                // Passes the three connector-compatible types through unchanged; any other type
                // throws, and the catch above maps that to Scalar.
                VariableType Convert(VariableType variableType)
                {
                    switch (variableType)
                    {
                        case VariableType.Scalar:
                            return VariableType.Scalar;
                        case VariableType.Record:
                            return VariableType.Record;
                        case VariableType.Table:
                            return VariableType.Table;
                        default:
                            throw new ArgumentException("The given variable type cannot be mapped to a connector output type");
                    }
                }
            }
        }

        /// <summary>
        /// Convert the output to a workflow variable.
        /// </summary>
        /// <returns></returns>
        public WorkflowVariable GetOutputVariable()
        {
            // Null until an operation exists, because the output variable is built from the
            // operation's outputs.
            if (task == null || task.Operation == null)
            {
                return null;
            }

            return task.GetOutputVariable();
        }

        /// <summary>
        /// Gives all variables that we modify
        /// </summary>
        /// <returns></returns>
        public string[] GetVariableMappings()
        {
            // With no task there are no mappings, so an empty array is returned instead of null.
            if (task == null)
                return new string[0];

            return task.GetVariableMappings().ToArray();
        }

        public string[] GetSearchBasis()
        {
            // Same empty-array convention as GetVariableMappings.
            if (this.task == null)
            {
                return new string[0];
            }

            return this.task.GetSearchBasis();
        }

        /// <summary>
        /// Reads IsAcceptable, which dereferences task, so Initialize must have run first.
        /// </summary>
        public ValidationIssue[] GetValidationIssues()
        {
            // Any invalid or unbound input gives one generic error, and the task's own detailed
            // issues are not consulted.
            if (!IsAcceptable)
            {
                return new[]
                {
                    new ValidationIssue
                    {
                        Message = $"Task not properly configured",
                        Severity = Severity.Error
                    }
                };
            }

            // Detailed issues come from the task only after all grid inputs pass validation.
            return task.GetValidationIssues();
        }

        /// <summary>
        /// Raised by the iterator picker when the user selects or clears a table variable.
        /// </summary>
        private void iteratorSelector_VariableReferenceChanged(object sender, EventArgs e)
        {
            // Without an operation the grids are not bound, so there is nothing to reload.
            if (task?.Operation == null)
            {
                return;
            }

            // Stored immediately so that the reload below and any later Export see the new
            // iterator.
            task.Iterator = this.iteratorSelector.VariableUsage?.ToString() ?? string.Empty;

            // reload parameter grid and potentially lose parameter values
            LoadInputParameterControl(task.Operation.Inputs, task.InputRuntimeValues.ToList());

            // The note under the output grid appears whenever an iterator is set, because each
            // iteration then produces one output row.
            this.labelOutputIsTable.Visible = !string.IsNullOrWhiteSpace(task.Iterator);

            // The output type may have become Table or stopped being Table, so the host is told.
            StateHasChanged();
        }

        /// <summary>
        /// Rebuilds the input tree and binds a new adapter to the grid. The iterator's table is
        /// passed to the adapter so that inputs can be bound to it.
        /// </summary>
        internal void LoadInputParameterControl(IList<InputParameterMetadata> parameters,
            IReadOnlyCollection<InputParameterRuntimeValue> existing)
        {
            var root = LoadInputParameterRuntimeValues(parameters, existing);

            IAmazingPropertyGridAdapter RuntimeValueGridAdapter = new RuntimeValueGridAdapter(root.ComplexContent, this.workflowVariables, !string.IsNullOrEmpty(task.Iterator) ? new VariableUsage(VariableType.Table, task.Iterator.Split(VariableUsage.PathSeparator)) : null);
            parameterPropertyGrid.PropertyGridAdapter = RuntimeValueGridAdapter;
            // When an edited item becomes valid, a MissingKeyIssue whose missing key name equals
            // the item's Name is treated as resolved. The match is by name, not identifier.
            RuntimeValueGridAdapter.PropertyChanged += (sender, o) =>
            {
                var rtv = sender as RuntimeValueItem;

                if (rtv != null && rtv.IsValid && configurationIssues.Any())
                {
                    var issue = configurationIssues.OfType<MissingKeyIssue>().FirstOrDefault(ci => ci.NameOfMissingKey == rtv.Name);

                    if (issue != null)
                    {
                        // Removes the matching issue through the same path as Dismiss, so the
                        // banner updates and may hide.
                        this.ConfigurationErrorResolved(null, new OperationConfigurationIssueResolvedEventArgs(issue));
                    }
                }

                StateHasChanged();
            };
        }

        /// <summary>
        /// Merges metadata with saved values into a tree under a synthetic root, and replaces
        /// task.InputRuntimeValues with the root's children as a side effect.
        /// </summary>
        private InputParameterRuntimeValue LoadInputParameterRuntimeValues(
            // parameters we are about to edit
            IList<InputParameterMetadata> parameters,
            // existing runtime values
            IReadOnlyCollection<InputParameterRuntimeValue> existing)
        {
            // Caps the recursion depth. Top-level parameters are level 0 and recursion continues
            // while level is below 10, so at most eleven levels (0 to 10) are filled, and deeper
            // metadata is left out of the tree.
            int maxLevel = 10;

            InputParameterRuntimeValue root = new InputParameterRuntimeValue
            {
                ComplexContent = new List<InputParameterRuntimeValue>()
            };

            List<InputParameterRuntimeValue> alreadyProcessed = new List<InputParameterRuntimeValue>();

            void Populate(InputParameterRuntimeValue parent, List<InputParameterMetadata> inputs, int level)
            {
                foreach (var parameterMetadata in inputs)
                {
                    // Looked up first by metadata reference, so metadata that appears again in the
                    // tree reuses the value created for it earlier, and both places share one
                    // instance.
                    var input =
                        alreadyProcessed.FirstOrDefault(m => m.InputParameter == parameterMetadata);

                    bool complexAlreadyAdded = false; // if this is complex we need to know if it already exist

                    if (input == null)
                    {
                        // Next by Identifier in the caller's values. This search runs at every
                        // depth, but existing holds only the values the caller passed.
                        input = existing.FirstOrDefault(m => m.Identifier == parameterMetadata.Identifier);
                    }

                    if (input == null) // only check top level for existing (should only be able to exist on top)
                    {
                        // Last, the parent's current children by Identifier. A hit is already in
                        // place, so the flag below stops it from being added twice.
                        input = parent.ComplexContent.FirstOrDefault(m => m.Identifier == parameterMetadata.Identifier);
                        complexAlreadyAdded = input != null;
                    }

                    if (input == null)
                    {
                        // New values take the metadata's default mode and protection flag, and an
                        // empty child list.
                        input = new InputParameterRuntimeValue()
                        {
                            Identifier = parameterMetadata.Identifier,
                            Name = parameterMetadata.Name,
                            Mode = parameterMetadata.DefaultRuntimeMode,
                            ComplexContent = new List<InputParameterRuntimeValue>(),
                            IsProtected = parameterMetadata.IsProtected,
                            InputParameter = parameterMetadata
                        };

                        // A default value is applied only in StaticValue mode; other modes start
                        // without a value.
                        if (parameterMetadata.DefaultRuntimeMode == RuntimeMode.StaticValue)
                        {
                            input.Value = parameterMetadata.DefaultValue;
                        }

                        // Only newly created values are recorded for reuse; matched saved values
                        // are not.
                        alreadyProcessed.Add(input);
                    }
                    else
                    {
                        // Reattaches a saved or reused value to the current metadata object, so
                        // later grid validation uses the current definitions.
                        input.InputParameter = parameterMetadata;
                    }


                    // Recurses only into children that are input metadata; other kinds of
                    // ComplexContents entries are skipped by OfType.
                    if (parameterMetadata.ComplexContents.Any() && level < maxLevel)
                    {
                        Populate(input, parameterMetadata.ComplexContents.OfType<InputParameterMetadata>().ToList(), level + 1);
                    }

                    // Appended after the children are filled, which keeps the tree in the same
                    // order as the metadata.
                    if (!complexAlreadyAdded)
                    {
                        parent.ComplexContent.Add(input);
                    }
                }    
            }

            Populate(root, parameters.ToList(), 0);

            // Callers pass a ToList snapshot of the previous values, because this line replaces
            // them.
            task.InputRuntimeValues = root.ComplexContent;

            return root;
        }

        /// <summary>
        /// Output counterpart of the input merge. It fills RowLimit and Omitted defaults, replaces
        /// task.OutputRuntimeValues, and binds the result to the output grid.
        /// </summary>
        internal void LoadOutputParameterControl(IList<OutputParameterMetadata> parameters,
            IReadOnlyCollection<OutputParameterRuntimeValue> existing)
        {
            // Same depth limit as for inputs: levels 0 to 10.
            int maxLevel = 10;

            OutputParameterRuntimeValue root = new OutputParameterRuntimeValue()
            {
                ComplexContent = new List<OutputParameterRuntimeValue>()
            };

            List<OutputParameterRuntimeValue> alreadyProcessed = new List<OutputParameterRuntimeValue>();

            void Populate(OutputParameterRuntimeValue parent, List<OutputParameterMetadata> outputs, int level)
            {
                foreach (var parameterMetadata in outputs)
                {
                    bool complexAlreadyAdded = false; // if this is complex we need to know if it already exist

                    var output = alreadyProcessed.FirstOrDefault(m => m.OutputParameter == parameterMetadata);

                    if (output == null)
                    {
                        output = existing.FirstOrDefault(m => m.Identifier == parameterMetadata.Identifier);
                    }

                    if (output == null) // only check top level for existing (should only be able to exist on top)
                    {
                        output = parent.ComplexContent.FirstOrDefault(m => m.Identifier == parameterMetadata.Identifier);
                        complexAlreadyAdded = output != null;
                    }

                    // A Record output with no other match reuses an already created value whose
                    // metadata has the same .NET type name. The two places then share one
                    // instance, so omitting one omits both.
                    if (output == null && parameterMetadata.Type == VariableType.Record) // object need to compare .net type (unless we pass the actual parameter...)
                    {
                        output = alreadyProcessed.FirstOrDefault(p => p.OutputParameter.DotNetTypeName == parameterMetadata.DotNetTypeName);
                    }

                    if (output == null)
                    {
                        // New outputs take the metadata's default row limit and its
                        // omitted-by-default flag.
                        output = new OutputParameterRuntimeValue()
                        {
                            Identifier = parameterMetadata.Identifier,
                            Name = parameterMetadata.Name,
                            ComplexContent = new List<OutputParameterRuntimeValue>(),
                            RowLimit = parameterMetadata.DefaultRowLimit,
                            OutputParameter = parameterMetadata,
                            Omitted = parameterMetadata.IsOmittedByDefault
                        };

                        alreadyProcessed.Add(output);
                    }
                    else
                    {
                        // A reused or saved value is pointed at the current metadata object.
                        output.OutputParameter = parameterMetadata;
                    }

                    if (parameterMetadata.ComplexContents.Any() && level < maxLevel)
                    {
                        Populate(output, parameterMetadata.ComplexContents.OfType<OutputParameterMetadata>().ToList(), level + 1);
                    }

                    if (!complexAlreadyAdded)
                    {
                        parent.ComplexContent.Add(output);
                    }
                }
            }

            Populate(root, parameters.ToList(), 0);

            // The rebuilt tree becomes the task's output values, which OutputType and Export then
            // read.
            task.OutputRuntimeValues = root.ComplexContent;

            var RuntimeValueGridAdapter = new OutputParameterGridAdapter(root.ComplexContent);
            outputPropertyGrid.PropertyGridAdapter = RuntimeValueGridAdapter;
            // The output tree opens expanded, so every output's omit setting is visible at once.
            RuntimeValueGridAdapter.IsExpanded = true;
            // Omitting or keeping an output can change OutputType, so the host is told.
            RuntimeValueGridAdapter.OmitStatusChanged += (sender2, args) =>
            {
                StateHasChanged();
            };
        }

        /// <summary>
        /// Apply an old configuration. 
        /// </summary>
        /// <param name="previouslySelectedMethod"></param>
        public void ApplyOldConfig(OperationRuntimeConfiguration previouslySelectedMethod)
        {
            // Recursive function
            void ApplyToInputChildren(InputParameterMetadata newInput, InputParameterRuntimeValue input, InputParameterMetadata oldInput, InputParameterRuntimeValue rvOldInput)
            {
                // Walks the new operation's child inputs and copies Mode, Value and
                // MappingExpression from an old child with the same Identifier and the same .NET
                // type name. It then recurses into that pair's children.
                foreach (var child in newInput.ComplexContents.OfType<InputParameterMetadata>())
                {
                    var oldChildInput =
                        oldInput.ComplexContents.OfType<InputParameterMetadata>().FirstOrDefault(i => i.Identifier == child.Identifier && HasSameDotNetType(i, child));

                    if (oldChildInput != null)
                    {
                        var childParameter = input.ComplexContent.FirstOrDefault(rv => rv.Identifier == child.Identifier);

                        var oldChildInputParam =
                            rvOldInput.ComplexContent.FirstOrDefault(rv => rv.Identifier == child.Identifier);

                        if (childParameter != null && oldChildInputParam != null)
                        {
                            childParameter.Mode = oldChildInputParam.Mode;
                            childParameter.Value = oldChildInputParam.Value;
                            childParameter.MappingExpression = oldChildInputParam.MappingExpression;
                        }

                        ApplyToInputChildren(child, childParameter, oldChildInput, oldChildInputParam);
                    }
                }
            }

            void ApplyToOutputChildren(OutputParameterMetadata newInput, OutputParameterRuntimeValue input, OutputParameterMetadata oldInput, OutputParameterRuntimeValue rvOldInput)
            {
                // Output version of the walk; it copies RowLimit and Omitted for children matched
                // by Identifier and .NET type name.
                foreach (var child in newInput.ComplexContents.OfType<OutputParameterMetadata>())
                {
                    var oldChildInput =
                        oldInput.ComplexContents.OfType<OutputParameterMetadata>().FirstOrDefault(i => i.Identifier == child.Identifier && HasSameDotNetType(i, child));

                    if (oldChildInput != null)
                    {
                        var childParameter = input.ComplexContent.FirstOrDefault(rv => rv.Identifier == child.Identifier);

                        var oldChildOutputParam =
                            rvOldInput.ComplexContent.FirstOrDefault(rv => rv.Identifier == child.Identifier);

                        if (childParameter != null && oldChildOutputParam != null)
                        {
                            childParameter.RowLimit = oldChildOutputParam.RowLimit;
                            childParameter.Omitted = oldChildOutputParam.Omitted;
                        }

                        ApplyToOutputChildren(child, childParameter, oldChildInput, oldChildOutputParam);
                    }
                }
            }

            // Requires task.Operation to already be the newly selected operation. Passing no
            // existing values resets task.InputRuntimeValues to defaults before the old values are
            // copied over.
            var inputRuntimeValues =
                LoadInputParameterRuntimeValues(task.Operation.Inputs,
                    new List<InputParameterRuntimeValue>());

            // Any exception while copying is swallowed, so values copied before the failure stay
            // and the rest keep their defaults.
            try
            {
                foreach (var input in task.Operation.Inputs)
                {
                    // A parameter is carried over only when both its Identifier and its .NET type
                    // name match. If the type changed, the parameter keeps its default.
                    var oldInput =
                        previouslySelectedMethod.Operation.Inputs.FirstOrDefault(i => i.Identifier == input.Identifier && HasSameDotNetType(i, input));

                    if (oldInput != null)
                    {
                        var inputParameter = task.InputRuntimeValues.FirstOrDefault(rv => rv.Identifier == oldInput.Identifier);
                        var oldInputParam = previouslySelectedMethod.InputRuntimeValues.FirstOrDefault(rv => rv.Identifier == oldInput.Identifier);

                        if (inputParameter != null && oldInputParam != null)
                        {
                            inputParameter.Mode = oldInputParam.Mode;
                            inputParameter.Value = oldInputParam.Value;
                            inputParameter.MappingExpression = oldInputParam.MappingExpression;
                        }



                        ApplyToInputChildren(input, inputParameter, oldInput, oldInputParam);
                    }
                }
            }
            catch
            {
            }


            // Rebinds the input grid, passing the merged values as the saved values so that they
            // are kept.
            LoadInputParameterControl(task.Operation.Inputs, task.InputRuntimeValues.ToList());

            // Resets the output values to defaults before old settings are copied, in the same way
            // as the inputs.
            LoadOutputParameterControl(task.Operation.Outputs,
                new List<OutputParameterRuntimeValue>());


            try
            {
                foreach (var output in task.Operation.Outputs)
                {
                    var oldInput =
                        previouslySelectedMethod.Operation.Outputs.FirstOrDefault(i => i.Identifier == output.Identifier && HasSameDotNetType(i, output));

                    if (oldInput != null)
                    {
                        var outputParameter = task.OutputRuntimeValues.FirstOrDefault(rv => rv.Identifier == oldInput.Identifier);
                        var oldOutputParam = previouslySelectedMethod.OutputRuntimeValues.FirstOrDefault(rv => rv.Identifier == oldInput.Identifier);

                        if (outputParameter != null && oldOutputParam != null)
                        {
                            outputParameter.RowLimit = oldOutputParam.RowLimit;
                            outputParameter.Omitted = oldOutputParam.Omitted;
                        }

                        ApplyToOutputChildren(output, outputParameter, oldInput, oldOutputParam);
                    }
                }
            }
            catch
            {
            }

            // Rebinds the output grid with the merged row limits and omit flags.
            LoadOutputParameterControl(task.Operation.Outputs, task.OutputRuntimeValues.ToList());

        }

        #endregion

        /// <summary>
        /// Compare the .NET type names of two parameters, ignoring the assembly part.
        /// </summary>
        internal static bool HasSameDotNetType(ParameterMetadata first, ParameterMetadata second)
        {
            // Compares only the text before the first comma, so assembly-qualified names match by
            // type name. For example, "Ns.Customer, AsmA" and "Ns.Customer, AsmB" both give
            // "Ns.Customer" and match. A blank name on either side never matches.
            return !string.IsNullOrWhiteSpace(first.DotNetTypeName) && !string.IsNullOrWhiteSpace(second.DotNetTypeName) &&
                   first.DotNetTypeName.Split(',')[0] == second.DotNetTypeName.Split(',')[0];
        }

        private void buttonConfigureIteratorOptions_Click(object sender, EventArgs e)
        {
            // A modal dialog edits the options within what the operation allows, starting from the
            // current and default options.
            var frm = new IteratorOptionsEditor();
            frm.StartPosition = FormStartPosition.CenterParent;
            frm.Initialize(task.IteratorOptions, task.Operation.AvailableIteratorOptions,
                task.Operation.DefaultIteratorOptions);
            // Only OK applies the change; cancelling leaves task.IteratorOptions and the label as
            // they were.
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                task.IteratorOptions = frm.UserProvidedOptions;
                this.labelSelectedIteratorOptions.Text =
                    IteratorUtils.GetIteratorOptionFullDescription(task.IteratorOptions);
            }
        }

        /// <summary>
        /// Update the current config issue array and remove issues that are resolved
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfigurationErrorResolved(object sender, OperationConfigurationIssueResolvedEventArgs e)
        {
            // Issues are matched by Id, so a new issue object describing the same problem still
            // removes the stored one.
            var workingIssue = configurationIssues.FirstOrDefault(ci => ci.Id == e.ResolvedIssue.Id);

            if (workingIssue != null)
            {
                configurationIssues.Remove(workingIssue);

                // If the displayed issue was removed and others remain, the first remaining issue
                // is shown. Removing an issue that was not displayed leaves the banner text
                // unchanged.
                if (currentIssue == workingIssue && configurationIssues.Any())
                {
                    currentIssue = configurationIssues.First();
                    this.sqlWarningLabel.Text = currentIssue.Message.TrimEnd('.') + ". " + currentIssue.DetailedInformation;
                    this.linkLabelDismiss.Visible = currentIssue.RecoverAction == RecoverAction.CanBeDismissed ||
                                                    currentIssue.RecoverAction == RecoverAction.ManualInTaskUi;
                }

            }

            // Recomputed even when no issue matched. With zero issues left the banner hides; with
            // exactly one left the navigation buttons hide.
            this.panelErrors.Visible = configurationIssues.Count > 0;
            this.panelErrorNavigation.Visible = configurationIssues.Count > 1;
        }

        private void linkLabelDismiss_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Asks for confirmation, because a dismissed issue is also left out of the next
            // Export.
            if (MessageBox.Show(@"Are you sure you want to ignore the issue?", @"Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                this.ConfigurationErrorResolved(sender, new OperationConfigurationIssueResolvedEventArgs(this.currentIssue));
            }
        }

        /// <summary>
        /// Steps forward and wraps around. With three issues and index 2 the next index is 0;
        /// otherwise the index grows by one.
        /// </summary>
        private void nextError_Click(object sender, EventArgs e)
        {
            if (this.task.OperationConfigurationIssues.Any() && this.currentIssue != null)
            {
                var index = configurationIssues.IndexOf(this.currentIssue);

                if (index < configurationIssues.Count - 1)
                {
                    index++;
                }
                else
                {
                    index = 0;
                }

                this.currentIssue = configurationIssues[index];

                // Uses the same trimmed message format and Dismiss rule as Initialize.
                this.sqlWarningLabel.Text = currentIssue.Message.TrimEnd('.') + ". " + currentIssue.DetailedInformation;

                this.linkLabelDismiss.Visible = currentIssue.RecoverAction == RecoverAction.CanBeDismissed ||
                                                currentIssue.RecoverAction == RecoverAction.ManualInTaskUi;
            }
        }

        /// <summary>
        /// Steps backward and wraps around. With three issues, index 0 goes to 2; otherwise the
        /// index drops by one.
        /// </summary>
        private void buttonPrevError_Click(object sender, EventArgs e)
        {
            if (this.task.OperationConfigurationIssues.Any() && this.currentIssue != null)
            {
                var index = configurationIssues.IndexOf(this.currentIssue);

                if (index == 0)
                {
                    index = configurationIssues.Count - 1;
                }
                else
                {
                    index--;
                }

                this.currentIssue = configurationIssues[index];
                this.sqlWarningLabel.Text = currentIssue.Message.TrimEnd('.') + ". " + currentIssue.DetailedInformation;
                this.linkLabelDismiss.Visible = currentIssue.RecoverAction == RecoverAction.CanBeDismissed ||
                                                currentIssue.RecoverAction == RecoverAction.ManualInTaskUi;
            }
        }

        private void checkBoxODataBatch_CheckedChanged(object sender, EventArgs e)
        {
            OutputParameterRuntimeValue root = new OutputParameterRuntimeValue()
            {
                ComplexContent =
                {
                    new OutputParameterRuntimeValue
                    {
                        Name = "BatchStatusCode",

                        OutputParameter =
                            new OutputParameterMetadata
                            {
                                Name = "BatchStatusCode",
                                DisplayName = "Batch status code"
                            }

                    },
                    new OutputParameterRuntimeValue
                    {
                        Name = "Results",
                        ComplexContent = task.OutputRuntimeValues.ToList(),
                        OutputParameter = new OutputParameterMetadata
                        {
                            Name = "Results",
                            DisplayName = "Batch status code",
                            ComplexContents = task.Operation.Outputs.ToList<ParameterMetadata>()
                        }
                    }
                }
            };
        }
    }
}
