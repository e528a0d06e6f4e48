/*
 * A WinForms user control that serves as the task editor for an API connector operation. It
 * restores a saved operation or lets the user pick one, then embeds a per-operation configuration
 * editor (the sub-editor) and passes export, validation and variable queries on to it. Initialize
 * must run before anything else, because it builds the metadata service, the progress form, the
 * known types and the task that every later path reads. Both ways of picking an operation, the
 * selection tree tab and the optional dialog button, fetch any missing parameters, replace the
 * task, write it to initializeSettings.OperationInformation and load a configuration control.
 * StateHasChanged reports the help link, acceptability and output type to the host, but only when
 * that combination has changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Elberix.Connector.ApiConnector.Shared;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.ApiConnector.Shared.Metadata;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.ApiConnector.Shared.Metadata.Requests;
using Elberix.Connector.ApiConnector.Shared.Metadata.Responses;
using Elberix.Connector.ApiConnector.Shared.Misc.Requests;
using Elberix.Connector.ApiConnector.Shared.Misc.Responses;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.DesignTime.Attributes;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.Shared.DesignTime.Responses;
using Elberix.Connector.Shared.Misc.Requests;
using Elberix.Connector.Shared.Misc.Responses;
using Elberix.Connector.UI.ApiConnector.Controls;
using Elberix.Connector.UI.Interop.Services;
using Elberix.Connector.UI.TaskConfiguration;

namespace Elberix.Connector.UI.ApiConnector
{
    /// <summary>
    /// The host gets the control to display through GetUIImplementation, which returns this
    /// instance.
    /// </summary>
    [TaskEditor("ApiConnectorUI", "1.0.0.0")]
    public class ApiConnectorUITaskEditor : UserControl, ITaskEditor<Control>
    {
        /// <summary>
        /// Created in Initialize. Every metadata request made here goes through it, and it is also
        /// handed to the selection tree and to the selection dialog.
        /// </summary>
        private IOperationMetadataService metadataService;
        /// <summary>
        /// Read once in Initialize and used only by the tab-selection path. The dialog path reads
        /// the same setting again into the form.
        /// </summary>
        private bool sendContainerNodeWhenRequestingOperations = false;
        /// <summary>
        /// The operation being configured together with its runtime values. A new selection
        /// replaces it entirely, and child controls are given it in base64 form through
        /// initializeSettings.OperationInformation.
        /// </summary>
        private OperationRuntimeConfiguration task;
        /// <summary>
        /// Parented to the host window when a handle is supplied. Initialize publishes it back
        /// through settings.OperationProgressInfo.
        /// </summary>
        private OperationProgressInfoForm progressForm;
        internal WorkflowVariableCollection workflowVariables;
        private Guid connectorId;
        private Dictionary<string, string> operationSelectionUISettings;
        private IServiceClient<IUIHostService> uiService;
        /// <summary>
        /// Static, so it is shared by all instances. Each Initialize call sets it to the current
        /// local time.
        /// </summary>
        internal static DateTime LastUse;
        private InitializeSettings initializeSettings;
        /// <summary>
        /// Holds the last help link, acceptability and output type that were sent, joined into one
        /// string. It suppresses repeated identical StateChanged calls.
        /// </summary>
        private string lastSentStateChangedRequest = "";
        /// <summary>
        /// The editor currently shown in panelOperationControl. It stays null until an operation
        /// control is loaded, and most public members below pass their work on to it.
        /// </summary>
        private ITaskEditor<Control> subEditor;
        private IEnumerable<Type> knownTypes;
        /// <summary>
        /// Created the first time the select tab is shown, then reused for the rest of the
        /// control's life.
        /// </summary>
        private OperationSelectionUserControl operationSelectionUserControl;
        /// <summary>
        /// Taken from the last OperationSelected event. When true, parameter requests and the
        /// loaded control must use non-cached metadata.
        /// </summary>
        private bool MetadataWasRefreshed = false;

        private System.ComponentModel.IContainer components = null;
        private Panel panelSelectOperation;
        private Panel panel2;
        private Label labelOperation;
        private LinkLabel linkLabelExportFile;
        private ToolTip toolTip1;
        private Panel panelOperationControl;
        private Panel panelCustomOperation;
        private TabControl tabControlMenu;
        private TabPage tabPageSelectOperation;
        private TabPage tabPageOperation;
        private Button buttonSelectOperation;

        public ApiConnectorUITaskEditor()
        {
            InitializeComponent();
        }

        public Control GetUIImplementation()
        {
            return this;
        }

        public void Initialize(InitializeSettings settings)
        {
            LastUse = DateTime.Now;

            // The setting holds a type name. The static getter of that type's KnownTypes property
            // is called with no instance, and any result that is not an IEnumerable<Type> becomes
            // null through the as cast.
            if (settings.EditorSettings.ContainsKey("KnownTypesRepository"))
            {
                var repo_type = Type.GetType(settings.EditorSettings["KnownTypesRepository"]);
                knownTypes = repo_type.GetProperty("KnownTypes").GetMethod.Invoke(null, null) as IEnumerable<Type>;
            }
            else
            {
                knownTypes = Enumerable.Empty<Type>();
            }
            initializeSettings = settings;
            uiService = settings.ServiceClient;
            operationSelectionUISettings = settings.EditorSettings;
            // GetEditSettingValue takes a key, a fallback value and a parser, here false and
            // bool.Parse. CacheMetadata below falls back to true instead.
            sendContainerNodeWhenRequestingOperations = settings.EditorSettings.GetEditSettingValue("SendContainerNodeWhenRequestingOperations", false, bool.Parse);
            metadataService = new MetadataService(uiService, settings.EditorSettings.GetEditSettingValue("CacheMetadata", true, bool.Parse), knownTypes);
            connectorId = settings.ConnectorId;
            workflowVariables = new WorkflowVariableCollection(settings.AvailableVariables);

            // A nonzero handle parents the progress form to the host window. Without one, it uses
            // the active form and copies that form's icon when there is one.
            if (settings.HostFormHandle != 0)
            {
                progressForm = new OperationProgressInfoForm(Control.FromHandle(new IntPtr(settings.HostFormHandle)));
            }
            else
            {
                progressForm = new OperationProgressInfoForm(Form.ActiveForm) { Icon = Form.ActiveForm?.Icon };
            }

            // Written back into settings so that the selection tree, which is bound with
            // initializeSettings.OperationProgressInfo, shares this same progress form.
            settings.OperationProgressInfo = progressForm;

            if (!string.IsNullOrWhiteSpace(settings.OperationInformation))
            {
                // The decoded runtime values are copied into fresh List instances, so later code
                // always works on a List whatever collection type decoding produced.
                task = OperationRuntimeConfigurationUtils.FromBase64(settings.OperationInformation, knownTypes);
                task.InputRuntimeValues = new List<InputParameterRuntimeValue>(task.InputRuntimeValues);
                task.OutputRuntimeValues = new List<OutputParameterRuntimeValue>(task.OutputRuntimeValues);
                if (task?.Operation != null)
                {
                    try
                    {
                        // The first request may be answered from cache and asks only for the
                        // connector service information. If that version differs from the stored
                        // operation's Version, a second non-cached request fetches the operation
                        // again by parent nodes, name, identifier and comma-joined input names.
                        // For example, inputs Id and Name are sent as "Id,Name".
                        var correlationId = Guid.NewGuid();
                        var versionResponse = metadataService.GetMetadata(new MetadataRequestMessage
                        {
                            CorrelationId = correlationId,
                            NonCachedDataRequired = false,
                            Request = new WrappedMiscOperationRequest
                            {
                                CorrelationId = correlationId,
                                Request = new GetConnectorServiceInformationRequest()
                            },
                            CreationTime = DateTime.UtcNow,
                            ConnectorId = connectorId,
                            FlowUser = "TaskUI"
                        }).ConfigureAwait(false).GetAwaiter().GetResult();
                        if (task.Operation.Version != ((versionResponse.Response as WrappedMiscOperationResponse).Response as GetConnectorServiceInformationResponse).Version)
                        {
                            var correlationId2 = Guid.NewGuid();
                            var miscResponse = metadataService.GetMetadata(new MetadataRequestMessage
                            {
                                CorrelationId = correlationId2,
                                NonCachedDataRequired = true,
                                Request = new GetOperationRequest
                                {
                                    CorrelationId = correlationId2,
                                    ParentNodes = task.Operation.ParentNodes,
                                    OperationName = task.Operation.Name,
                                    OperationIdentifier = task.Operation.Identifier,
                                    ParameterNames = string.Join(",", task.Operation.Inputs.Select(d => d.Name))
                                },
                                CreationTime = DateTime.UtcNow,
                                ConnectorId = connectorId,
                                FlowUser = "TaskUI"
                            }).ConfigureAwait(false).GetAwaiter().GetResult();
                            // Only descriptive fields, iterator options, version, control names
                            // and help link are copied over. Saved Inputs, Outputs and runtime
                            // values are kept, and the task is re-encoded into settings so the
                            // control loaded next sees the refreshed data.
                            if (miscResponse.Response is GetOperationResponse gor && gor?.Operation != null)
                            {
                                task.Operation.AvailableIteratorOptions = gor.Operation.AvailableIteratorOptions;
                                task.Operation.DefaultIteratorOptions = gor.Operation.DefaultIteratorOptions;
                                task.Operation.Version = gor.Operation.Version;
                                task.Operation.DisplayName = gor.Operation.DisplayName;
                                task.Operation.Description = gor.Operation.Description;
                                task.Operation.ConfigurationControl = gor.Operation.ConfigurationControl;
                                task.Operation.CustomControl = gor.Operation.CustomControl;
                                task.Operation.HelpLink = gor.Operation.HelpLink;
                                settings.OperationInformation = task.ToBase64(knownTypes);
                            }
                        }
                    }
                    catch
                    {
                        // This is just an event that happens on initialization, and if it fails it isn't a big deal
                    }
                    // Runs whether or not the version check above threw, because the catch
                    // swallows every exception.
                    InitializeUiWithOperation();
                }
            }
            else
            {
                // With no saved operation, the editor opens on the select tab with an empty task,
                // so later code can read task.Operation without a null task.
                tabControlMenu.SelectedTab = tabPageSelectOperation;
                task = new OperationRuntimeConfiguration { InputRuntimeValues = new List<InputParameterRuntimeValue>(), OutputRuntimeValues = new List<OutputParameterRuntimeValue>() };
            }

            // The setting holds sections separated by '|', each written as "title;type name". For
            // example, "Logs;My.Logs, My.Asm" adds a tab titled Logs. The whole section is stored
            // in Tag, and tabControlMenu_SelectedIndexChanged later takes the type from index 1.
            var tabPageSettings = operationSelectionUISettings.GetEditSettingValue("TaskUISections", string.Empty, s => s);
            if (!string.IsNullOrWhiteSpace(tabPageSettings))
            {
                foreach (var tabPageSection in tabPageSettings.Split('|'))
                {
                    var parts = tabPageSection.Split(';');
                    var tabPage = new TabPage()
                    {
                        Text = parts[0],
                        BackColor = System.Drawing.Color.White
                    };
                    tabPage.Tag = tabPageSection;
                    tabControlMenu.TabPages.Add(tabPage);
                }
            }
            // The dialog-based selection button stays hidden unless this setting is true.
            var showOldSelectOperationButton = operationSelectionUISettings.GetEditSettingValue("ShowOldSelectOperationButton", false, bool.Parse);
            buttonSelectOperation.Visible = showOldSelectOperationButton;

            // Reports the initial state to the host. It does nothing if no operation was restored.
            StateHasChanged();
        }

        private void InitializeUiWithOperation()
        {
            // The panel is hidden while controls are swapped, and the finally block shows it again
            // even when loading throws.
            panelOperationControl.Visible = false;

            try
            {
                tabControlMenu.SelectedTab = tabPageOperation;
                string separator = " ― ";
                // With no parent nodes the fallback is one empty string, so Join returns "" and
                // the label is only the display name. Parents Sales and Orders with operation Get
                // give "Sales ― Orders ― Get".
                var breadcrumb = string.Join(separator, task.Operation?.ParentNodes?.Select(p => p.DisplayName) ?? Enumerable.Repeat(string.Empty, 1));

                labelOperation.Text = (breadcrumb.Length > 0 ? breadcrumb + " ― " : "") + task.Operation.DisplayName;

                // The recovery control is used only when some issue has RecoverAction.RequiresRecoveryUi and a
                // recovery control is named. Otherwise the operation's configuration control is
                // used, or the default control when none is named.
                if (task.OperationConfigurationIssues != null && task.OperationConfigurationIssues.Any(t => t.RecoverAction == RecoverAction.RequiresRecoveryUi) && !string.IsNullOrWhiteSpace(task.IssueRecoveryControl))
                {
                    LoadOperationControl(true, knownTypes, task.IssueRecoveryControl);
                }
                else if (!string.IsNullOrWhiteSpace(task.Operation.ConfigurationControl))
                {
                    LoadOperationControl(false, knownTypes);
                }
                else
                {
                    // The default control reads its operation from
                    // initializeSettings.OperationInformation, not from the task field, so that
                    // value must already describe the operation.
                    var defaultControl = new DefaultConfigurationControl();

                    defaultControl.Initialize(initializeSettings);
                    panelOperationControl.Controls.Clear();
                    defaultControl.Dock = DockStyle.Fill;
                    panelOperationControl.Controls.Add(defaultControl);
                    subEditor = defaultControl;
                }

                // The custom control type is resolved by name. A type that is missing or does not
                // implement ICustomControl is skipped, leaving the right-hand panel untouched.
                if (!string.IsNullOrWhiteSpace(task.Operation.CustomControl))
                {
                    var controlType = Type.GetType(task.Operation.CustomControl);

                    if (controlType != null)
                    {
                        if (Activator.CreateInstance(controlType) is ICustomControl customControl)
                        {
                            // Clearing this panel also removes linkLabelExportFile, which
                            // InitializeComponent places inside it.
                            panelCustomOperation.Controls.Clear();
                            customControl.Bind(initializeSettings);
                            customControl.OperationReplaced += CustomControlOnOperationReplaced;
                            // Lets the custom control ask for the current configuration, which the
                            // sub-editor produces through Export.
                            customControl.CurrentOperationRequested += (sender, args) => { args.Base64StringOfOperationRuntimeConfiguration = Export(); };
                            var control = customControl.GetControl();
                            control.Dock = DockStyle.Fill;
                            panelCustomOperation.Controls.Add(control);
                        }
                    }
                }
                else
                {
                    panelCustomOperation.Controls.Clear();
                }
            }
            finally
            {
                panelOperationControl.Visible = true;
            }
        }

        /// <summary>
        /// Raised by a custom control. The supplied configuration replaces the task, and the whole
        /// operation UI is rebuilt from it.
        /// </summary>
        private void CustomControlOnOperationReplaced(object sender, OperationChangedEventArgs e)
        {
            task = e.RuntimeConfiguration;
            InitializeUiWithOperation();
        }

        /// <summary>
        /// The serialized configuration comes entirely from the sub-editor. This control adds
        /// nothing of its own to it.
        /// </summary>
        public string Export()
        {
            return subEditor.Export();
        }

        /// <summary>
        /// Never assigned in this class, so it keeps the default value of UIKind.
        /// </summary>
        public UIKind UIKind { get; }

        /// <summary>
        /// This and the next two flags are false while no sub-editor is loaded.
        /// </summary>
        public bool IsReversible => subEditor != null && subEditor.IsReversible;

        public bool IsTrigger => subEditor != null && subEditor.IsTrigger;

        public bool IsAcceptable => subEditor != null && subEditor.IsAcceptable;

        /// <summary>
        /// Dynamic while no sub-editor is loaded or the sub-editor returns null.
        /// </summary>
        public VariableType OutputType => subEditor?.OutputType ?? VariableType.Dynamic;

        public WorkflowVariable GetOutputVariable()
        {
            return subEditor.GetOutputVariable();
        }

        /// <summary>
        /// Merges the sub-editor's mappings with the semicolon-separated AdditionalMappings
        /// setting, and Union drops duplicates. For example, ["a","b"] with "b;c" gives
        /// ["a","b","c"].
        /// </summary>
        public string[] GetVariableMappings()
        {
            if (subEditor == null)
            {
                return new string[0];
            }
            List<string> additionalMappings = new List<string>();

            var additionalMappingsSetting = operationSelectionUISettings.GetEditSettingValue("AdditionalMappings", string.Empty, s => s);
            if (!string.IsNullOrWhiteSpace(additionalMappingsSetting))
            {
                additionalMappings = additionalMappingsSetting.Split(';').ToList();
            }

            return subEditor.GetVariableMappings().Union(additionalMappings).ToArray();
        }

        public string[] GetSearchBasis()
        {
            if (subEditor == null)
            {
                return new string[0];
            }

            return subEditor.GetSearchBasis();
        }

        /// <summary>
        /// With no sub-editor, or one that is not acceptable, the result is a single generic error
        /// and the sub-editor's own issues are not asked for.
        /// </summary>
        public ValidationIssue[] GetValidationIssues()
        {
            if (subEditor == null || !subEditor.IsAcceptable)
            {
                return new[]
                {
                    new ValidationIssue
                    {
                        Message = "Task not properly configured",
                        Severity = Severity.Error
                    }
                };
            }

            return subEditor.GetValidationIssues();
        }

        private void buttonSelectOperation_Click(object sender, EventArgs e)
        {
            // The previous task is kept so that re-selecting the same operation can offer to
            // reapply its configuration.
            var oldConfigTask = task;
            var form = new MethodSelectForm
            {
                ShowFilterPanel = operationSelectionUISettings.GetEditSettingValue("ShowFilterPanel", true, bool.Parse),
                ShowFilterOnLoadedNodesPanel = operationSelectionUISettings.GetEditSettingValue("ShowFilterOnLoadedNodesPanel", false, bool.Parse),
                AsyncExpanding = operationSelectionUISettings.GetEditSettingValue("AsyncExpanding", false, bool.Parse),
                LoadNodesOnDemand = operationSelectionUISettings.GetEditSettingValue("LoadNodesOnDemand", true, bool.Parse),
                SendContainerNodeWhenRequestingOperations = operationSelectionUISettings.GetEditSettingValue("SendContainerNodeWhenRequestingOperations", false, bool.Parse),
                MetadataRefreshed = false
            };
            // The dialog gets its own progress form parented to itself, separate from
            // progressForm.
            form.Bind(metadataService, new OperationProgressInfoForm(form), initializeSettings);
            form.PathSeparator = '.';
            // Preselects the current operation by name and by its display path of parent names
            // plus the operation's display name.
            form.SelectedFullPath = task.Operation?.Name;
            if (task.Operation?.ParentNodes != null && task.Operation.ParentNodes.Length > 0)
            {
                form.SetSelectedIdentifiers(task.Operation.ParentNodes.Select(p => p.DisplayName).Concat(new[] { task.Operation.DisplayName }).ToArray());
            }

            // Cancelling leaves the task, the sub-editor and the label unchanged.
            if (form.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // Parameters are requested when the chosen method lacks inputs or outputs. Full
            // operation metadata is sent when there is no identifier, or when
            // SendContainerNodeWhenRequestingOperations is on. Otherwise only the identifier is
            // sent. The answer's parameters become the method's inputs and outputs.
            if (form.ResultMethod.Inputs == null || form.ResultMethod.Outputs == null)
            {
                // The inner async call is waited on synchronously, so ResultMethod already has its
                // inputs and outputs when the task is built below.
                var correlationId = Guid.NewGuid();
                progressForm.Run(() =>
                {
                    async Task MetadataCall()
                    {
                        var result = await metadataService.GetMetadata(new MetadataRequestMessage
                        {
                            ConnectorId = connectorId,
                            CorrelationId = correlationId,
                            Request = new GetParametersRequest
                            {
                                CorrelationId = correlationId,
                                OperationIdentifier = form.ResultMethod.Identifier,
                                OperationMetadata = string.IsNullOrWhiteSpace(form.ResultMethod.Identifier) ? form.ResultMethod : (form.SendContainerNodeWhenRequestingOperations ? form.ResultMethod : null)
                            },
                            CreationTime = DateTime.Now.ToUniversalTime(),
                            NonCachedDataRequired = form.MetadataRefreshed
                        }).ConfigureAwait(false);
                        if (result.Response is GetParametersResponse parameters)
                        {
                            form.ResultMethod.Inputs = parameters.Parameters.OfType<InputParameterMetadata>().ToList();
                            form.ResultMethod.Outputs = parameters.Parameters.OfType<OutputParameterMetadata>().ToList();
                        }
                    }
                    MetadataCall().Wait();
                    return null;
                }, null, null);
            }

            // The new task starts with empty runtime values, the file data collected by the dialog
            // and the operation's default iterator options.
            task = new OperationRuntimeConfiguration
            {
                Operation = form.ResultMethod,
                InputRuntimeValues = new List<InputParameterRuntimeValue>(),
                OutputRuntimeValues = new List<OutputParameterRuntimeValue>(),
                CompressedFileData = form.FileInputRequirementsFileData,
                IteratorOptions = form.ResultMethod.DefaultIteratorOptions
            };

            var breadcrumb = string.Join(" ― ", task.Operation?.ParentNodes?.Select(p => p.DisplayName) ?? Enumerable.Repeat(string.Empty, 1));
            labelOperation.Text = (breadcrumb.Length > 0 ? breadcrumb + " ― " : "") + task.Operation.DisplayName;

            if (!string.IsNullOrWhiteSpace(form.ResultMethod.ConfigurationControl))
            {
                // The dialog's refresh flag decides whether the loaded control must use only
                // non-cached metadata.
                LoadOperationControl(form.MetadataRefreshed, null);
            }
            else
            {
                var control = new DefaultConfigurationControl();
                panelOperationControl.Controls.Clear();
                control.Dock = DockStyle.Fill;
                panelOperationControl.Controls.Add(control);
                // Must be set before control.Initialize, which reads the operation from these
                // settings.
                initializeSettings.OperationInformation = task.ToBase64(knownTypes);
                control.Initialize(initializeSettings);

                // The prompt appears only when the old and new identifiers are equal and not
                // blank. An operation without an identifier always starts from empty values.
                if (oldConfigTask?.Operation != null && !string.IsNullOrWhiteSpace(oldConfigTask.Operation.Identifier) && oldConfigTask.Operation.Identifier == task.Operation.Identifier)
                {
                    if (DialogResult.Yes == MessageBox.Show(new Form { TopMost = true }, "You have re-selected the same operation. Apply old configuration where applicable?", "Apply old configuration?", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        control.ApplyOldConfig(oldConfigTask);
                    }
                    else
                    {
                        // default
                        control.LoadInputParameterControl(task.Operation.Inputs, new List<InputParameterRuntimeValue>());
                        control.LoadOutputParameterControl(task.Operation.Outputs, new List<OutputParameterRuntimeValue>());
                    }
                }
                else
                {
                    control.LoadInputParameterControl(task.Operation.Inputs, new List<InputParameterRuntimeValue>());
                    control.LoadOutputParameterControl(task.Operation.Outputs, new List<OutputParameterRuntimeValue>());
                }

                // Set only in the default-control branch. The link appears only when the operation
                // declares a file input requirement.
                linkLabelExportFile.Visible = task.Operation?.FileInputRequirement != null;

                subEditor = control;
            }

            // Same custom control handling as in InitializeUiWithOperation.
            if (!string.IsNullOrWhiteSpace(task.Operation.CustomControl))
            {
                var controlType = Type.GetType(task.Operation.CustomControl);

                if (controlType != null)
                {
                    if (Activator.CreateInstance(controlType) is ICustomControl customControl)
                    {
                        panelCustomOperation.Controls.Clear();

                        customControl.Bind(initializeSettings);
                        customControl.OperationReplaced += CustomControlOnOperationReplaced;
                        customControl.CurrentOperationRequested += (sender, args) => { args.Base64StringOfOperationRuntimeConfiguration = Export(); };

                        var control = customControl.GetControl();
                        control.Dock = DockStyle.Fill;
                        panelCustomOperation.Controls.Add(control);
                    }
                }
            }
            else
            {
                panelCustomOperation.Controls.Clear();
            }
            StateHasChanged();
        }

        /// <summary>
        /// Resolves a configuration control type, defaulting to the operation's
        /// ConfigurationControl. On failure it shows a message and returns, leaving the previous
        /// panel contents and sub-editor in place.
        /// </summary>
        private void LoadOperationControl(bool formMetadataRefreshed, IEnumerable<Type> knownTypes, string controlType = null)
        {
            if (controlType == null)
            {
                controlType = task.Operation.ConfigurationControl;
            }
            // These two configuration control type names are remapped to types in
            // Elberix.Connector.UI.OData before resolution. Any other name is used unchanged.
            if (controlType == "Elberix.Connector.OData.Designer.CodeUserControl, Elberix.Connector.OData.Designer")
            {
                controlType = "Elberix.Connector.UI.OData.CodeUserControl, Elberix.Connector.UI.OData";
            }
            if (controlType == "Elberix.Connector.OData.Designer.QueryUserControl, Elberix.Connector.OData.Designer")
            {
                controlType = "Elberix.Connector.UI.OData.QueryUserControl, Elberix.Connector.UI.OData";
            }
            // Passing false makes GetType return null instead of throwing when the type cannot be
            // found.
            var type = Type.GetType(controlType, false);

            if (type == null)
            {
                MessageBox.Show("Failed to load UI for operation", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The created instance must implement ITaskEditor<Control>. Any other type is rejected
            // with a message.
            if (!(Activator.CreateInstance(type) is ITaskEditor<Control> control))
            {
                MessageBox.Show("Defined control for operation is not of a valid type", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            panelOperationControl.Controls.Clear();
            control.GetUIImplementation().Dock = DockStyle.Fill;
            panelOperationControl.Controls.Add(control.GetUIImplementation());
            // Settings are updated before Initialize because the control reads them there.
            // Non-cached metadata is required if either the caller's flag or the stored refresh
            // flag is set.
            initializeSettings.OperationInformation = task.ToBase64(knownTypes);
            initializeSettings.UseOnlyNonCachedMetadata = formMetadataRefreshed || MetadataWasRefreshed;
            control.Initialize(initializeSettings);
            subEditor = control;
        }

        /// <summary>
        /// Builds a key from the help link, acceptability and output type, and notifies the host
        /// only when the key differs from the last one sent. For example, help link "h", acceptable
        /// and Dynamic give "hTrueDynamic". Nothing is sent while no operation is set.
        /// </summary>
        internal void StateHasChanged()
        {
            if (task?.Operation == null)
            {
                return;
            }

            var newRequest = task.Operation.HelpLink + IsAcceptable.ToString() + OutputType.ToString();

            if (newRequest != lastSentStateChangedRequest)
            {
                uiService.Call(hostService => hostService.StateChanged(new StateChangeRequest
                {
                    HelpContext = task.Operation.HelpLink,
                    IsAcceptable = IsAcceptable,
                    RootOutputType = OutputType
                }));
                lastSentStateChangedRequest = newRequest;
            }
        }


        /// <summary>
        /// The save dialog takes its extension and filter from the operation's file input
        /// requirement. Any exception, including a missing requirement or file data, is shown in a
        /// message box.
        /// </summary>
        private void linkLabelExportFile_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog
                {
                    AddExtension = true,
                    DefaultExt = task.Operation.FileInputRequirement.Extension,
                    Filter = task.Operation.FileInputRequirement.Filter
                };
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    SaveFile(saveFileDialog.FileName, task.CompressedFileData);
                    MessageBox.Show(new Form { TopMost = true }, "File exported", "Done", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(new Form { TopMost = true }, ex.Message, "Failed to export", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The stored data is GZip-compressed. It is decompressed straight into the chosen file,
        /// which File.Create creates or overwrites.
        /// </summary>
        private static void SaveFile(string fileName, byte[] compressedFileData)
        {
            using (var sourceStream = new MemoryStream(compressedFileData))
            {
                using (FileStream destinationStream = File.Create(fileName))
                using (GZipStream decompressionStream = new GZipStream(sourceStream, CompressionMode.Decompress))
                    decompressionStream.CopyTo(destinationStream);
            }
        }

        public void SetOperationDisplayName(string operationDisplayName)
        {
            labelOperation.Text = operationDisplayName;
        }

        /// <summary>
        /// The order matters: the tree is bound before it is built, the current operation is
        /// preselected after building, and only then is the selection event subscribed.
        /// </summary>
        private void LoadOperationSelectionUserControlIfNotLoaded()
        {
            if (operationSelectionUserControl == null)
            {
                operationSelectionUserControl = new OperationSelectionUserControl
                {
                    Dock = DockStyle.Fill
                };
                tabPageSelectOperation.Controls.Add(operationSelectionUserControl);
                operationSelectionUserControl.Bind(metadataService, initializeSettings.OperationProgressInfo, initializeSettings, knownTypes);
                operationSelectionUserControl.BuildTree();
                if (task.Operation?.ParentNodes != null && task.Operation.ParentNodes.Length > 0)
                {
                    operationSelectionUserControl.SetSelectedIdentifiers(task.Operation.ParentNodes.Select(p => p.DisplayName).Concat(new[] { task.Operation.DisplayName }).ToArray());
                }

                operationSelectionUserControl.OperationSelected += OperationSelectionUserControlOnOperationSelected;
            }
        }

        /// <summary>
        /// Handles three kinds of tab. The select tab loads the tree lazily, the operation tab
        /// loads the chosen operation, and the custom section tabs each load their editor once.
        /// </summary>
        private void tabControlMenu_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabControlMenu.SelectedTab == tabPageSelectOperation)
            {
                LoadOperationSelectionUserControlIfNotLoaded();
            }
            else if (tabControlMenu.SelectedTab == tabPageOperation)
            {
                // load control

                var canContinue = false;
                // With no operation yet, the tab shows only once something is chosen in the tree.
                // Otherwise the handler returns and leaves the page empty.
                if (task.Operation == null)
                {
                    if (operationSelectionUserControl?.SelectedOperation != null)
                    {
                        task.Operation = operationSelectionUserControl.SelectedOperation;
                        canContinue = true;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // Choosing a different operation asks for confirmation. On yes the task is
                    // replaced, and all existing runtime values are discarded.
                    if (operationSelectionUserControl?.SelectedOperation != null && task.Operation.Identifier != operationSelectionUserControl.SelectedOperation.Identifier)
                    {
                        if (MessageBox.Show("Do you want to change operation to '" + operationSelectionUserControl?.SelectedOperation.DisplayName + "'?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                        {
                            return;
                        }

                        task = new OperationRuntimeConfiguration
                        {
                            Operation = operationSelectionUserControl.SelectedOperation,
                            InputRuntimeValues = new List<InputParameterRuntimeValue>(),
                            OutputRuntimeValues = new List<OutputParameterRuntimeValue>(),
                            IteratorOptions = operationSelectionUserControl.SelectedOperation.DefaultIteratorOptions
                        };
                        canContinue = true;
                    }
                }

                // Same parameter fetch as in the dialog path, but it uses the stored
                // container-node flag and MetadataWasRefreshed.
                if (task.Operation.Inputs == null || task.Operation.Outputs == null)
                {
                    var correlationId = Guid.NewGuid();
                    progressForm.Run(() =>
                    {
                        async Task MetadataCall()
                        {
                            var result = await metadataService.GetMetadata(new MetadataRequestMessage
                            {
                                ConnectorId = connectorId,
                                CorrelationId = correlationId,
                                Request = new GetParametersRequest
                                {
                                    CorrelationId = correlationId,
                                    OperationIdentifier = task.Operation.Identifier,
                                    OperationMetadata = string.IsNullOrWhiteSpace(task.Operation.Identifier) ? task.Operation : (sendContainerNodeWhenRequestingOperations ? task.Operation : null)
                                },
                                CreationTime = DateTime.Now.ToUniversalTime(),
                                NonCachedDataRequired = MetadataWasRefreshed
                            }).ConfigureAwait(false);
                            if (result.Response is GetParametersResponse parameters)
                            {
                                task.Operation.Inputs = parameters.Parameters.OfType<InputParameterMetadata>().ToList();
                                task.Operation.Outputs = parameters.Parameters.OfType<OutputParameterMetadata>().ToList();
                            }
                        }

                        MetadataCall().Wait();
                        return null;
                    }, null, null);
                }

                // Encoded even when nothing changed, so the settings always reflect the current
                // task.
                initializeSettings.OperationInformation = task.ToBase64(knownTypes);
                // canContinue stays false when the same operation is still selected, so switching
                // back to this tab keeps the loaded control and its edits.
                if (canContinue)
                {
                    InitializeUiWithOperation();
                }
            }
            else
            {
                var tabPage = tabControlMenu.SelectedTab;
                // A page that already has controls was loaded on an earlier visit and is left as
                // it is.
                if (tabPage.Controls.Count > 0)
                {
                    return;
                }
                // Tag holds the raw "title;type name" section stored by Initialize, and index 1 is
                // the type name.
                var controlType = Type.GetType(tabPage.Tag.ToString().Split(';')[1], false);
                if (controlType == null)
                {
                    MessageBox.Show("Failed to load UI for operation", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!(Activator.CreateInstance(controlType) is ITaskEditor<Control> control))
                {
                    MessageBox.Show("Failed to load UI for operation, not ITaskEditor", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                control.Initialize(initializeSettings);
                var controlImplementation = control.GetUIImplementation();
                controlImplementation.Dock = DockStyle.Fill;
                tabPage.Controls.Add(controlImplementation);
            }
        }

        /// <summary>
        /// Raised from the select tab. Switching to the operation tab raises SelectedIndexChanged,
        /// which then loads the selected operation using the flags set here.
        /// </summary>
        private void OperationSelectionUserControlOnOperationSelected(object sender, OperationSelectedEventArgs e)
        {
            initializeSettings.UseOnlyNonCachedMetadata = true;
            MetadataWasRefreshed = e.MetadataWasRefreshed;
            tabControlMenu.SelectedTab = tabPageOperation;
        }

        /// <summary>
        /// Initialize selects the select tab when there is no saved operation. The tree is then
        /// built here once the control has loaded.
        /// </summary>
        private void ApiConnectorUITaskEditor_Load(object sender, EventArgs e)
        {
            if (tabControlMenu.SelectedTab == tabPageSelectOperation)
            {
                LoadOperationSelectionUserControlIfNotLoaded();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tab control fills the editor. The operation tab holds a header strip with the
        /// breadcrumb label, the hidden selection button and a right-hand custom panel containing
        /// the hidden export link, plus a filling panel for the configuration control.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelSelectOperation = new Panel();
            this.panel2 = new Panel();
            this.panelCustomOperation = new Panel();
            this.linkLabelExportFile = new LinkLabel();
            this.labelOperation = new Label();
            this.toolTip1 = new ToolTip(this.components);
            this.panelOperationControl = new Panel();
            this.tabControlMenu = new TabControl();
            this.tabPageSelectOperation = new TabPage();
            this.tabPageOperation = new TabPage();
            this.buttonSelectOperation = new Button();
            this.panelSelectOperation.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panelCustomOperation.SuspendLayout();
            this.tabControlMenu.SuspendLayout();
            this.tabPageOperation.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelSelectOperation
            // 
            this.panelSelectOperation.Controls.Add(this.panel2);
            this.panelSelectOperation.Dock = DockStyle.Top;
            this.panelSelectOperation.Location = new Point(3, 3);
            this.panelSelectOperation.Name = "panelSelectOperation";
            this.panelSelectOperation.Size = new Size(800, 34);
            this.panelSelectOperation.TabIndex = 6;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.labelOperation);
            this.panel2.Controls.Add(this.buttonSelectOperation);
            this.panel2.Controls.Add(this.panelCustomOperation);
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Location = new Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(800, 29);
            this.panel2.TabIndex = 4;
            // 
            // panelCustomOperation
            // 
            this.panelCustomOperation.Controls.Add(this.linkLabelExportFile);
            this.panelCustomOperation.Dock = DockStyle.Right;
            this.panelCustomOperation.Location = new Point(600, 0);
            this.panelCustomOperation.Name = "panelCustomOperation";
            this.panelCustomOperation.Size = new Size(200, 29);
            this.panelCustomOperation.TabIndex = 3;
            // 
            // linkLabelExportFile
            // 
            this.linkLabelExportFile.Dock = DockStyle.Right;
            this.linkLabelExportFile.Font = new Font("Segoe UI", 8.25F);
            this.linkLabelExportFile.Location = new Point(64, 0);
            this.linkLabelExportFile.Name = "linkLabelExportFile";
            this.linkLabelExportFile.Size = new Size(136, 29);
            this.linkLabelExportFile.TabIndex = 2;
            this.linkLabelExportFile.TabStop = true;
            this.linkLabelExportFile.Text = "Export file...";
            this.linkLabelExportFile.TextAlign = ContentAlignment.MiddleRight;
            this.linkLabelExportFile.Visible = false;
            this.linkLabelExportFile.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelExportFile_LinkClicked_1);
            // 
            // labelOperation
            // 
            this.labelOperation.Dock = DockStyle.Fill;
            this.labelOperation.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelOperation.ForeColor = Color.Black;
            this.labelOperation.Location = new Point(118, 0);
            this.labelOperation.Name = "labelOperation";
            this.labelOperation.Padding = new Padding(0, 0, 0, 3);
            this.labelOperation.Size = new Size(482, 29);
            this.labelOperation.TabIndex = 0;
            this.labelOperation.Text = "No operation selected";
            this.labelOperation.TextAlign = ContentAlignment.BottomLeft;
            // 
            // panelOperationControl
            // 
            this.panelOperationControl.BackColor = Color.White;
            this.panelOperationControl.Dock = DockStyle.Fill;
            this.panelOperationControl.Location = new Point(3, 37);
            this.panelOperationControl.Name = "panelOperationControl";
            this.panelOperationControl.Size = new Size(800, 658);
            this.panelOperationControl.TabIndex = 3;
            // 
            // tabControlMenu
            // 
            this.tabControlMenu.Controls.Add(this.tabPageSelectOperation);
            this.tabControlMenu.Controls.Add(this.tabPageOperation);
            this.tabControlMenu.Dock = DockStyle.Fill;
            this.tabControlMenu.ItemSize = new Size(200, 18);
            this.tabControlMenu.Location = new Point(0, 0);
            this.tabControlMenu.Name = "tabControlMenu";
            this.tabControlMenu.SelectedIndex = 0;
            this.tabControlMenu.Size = new Size(814, 724);
            this.tabControlMenu.SizeMode = TabSizeMode.Fixed;
            this.tabControlMenu.TabIndex = 0;
            this.tabControlMenu.SelectedIndexChanged += new EventHandler(this.tabControlMenu_SelectedIndexChanged);
            // 
            // tabPageSelectOperation
            // 
            this.tabPageSelectOperation.Location = new Point(4, 22);
            this.tabPageSelectOperation.Name = "tabPageSelectOperation";
            this.tabPageSelectOperation.Padding = new Padding(3);
            this.tabPageSelectOperation.Size = new Size(806, 698);
            this.tabPageSelectOperation.TabIndex = 0;
            this.tabPageSelectOperation.Text = "—— Select operation ——";
            this.tabPageSelectOperation.UseVisualStyleBackColor = true;
            // 
            // tabPageOperation
            // 
            this.tabPageOperation.Controls.Add(this.panelOperationControl);
            this.tabPageOperation.Controls.Add(this.panelSelectOperation);
            this.tabPageOperation.Location = new Point(4, 22);
            this.tabPageOperation.Name = "tabPageOperation";
            this.tabPageOperation.Padding = new Padding(3);
            this.tabPageOperation.Size = new Size(806, 698);
            this.tabPageOperation.TabIndex = 1;
            this.tabPageOperation.Text = "—— Operation ——";
            this.tabPageOperation.UseVisualStyleBackColor = true;
            // 
            // buttonSelectOperation
            // 
            this.buttonSelectOperation.Dock = DockStyle.Left;
            this.buttonSelectOperation.Font = new Font("Segoe UI", 8.25F);
            this.buttonSelectOperation.ForeColor = Color.Black;
            this.buttonSelectOperation.Location = new Point(0, 0);
            this.buttonSelectOperation.Name = "buttonSelectOperation";
            this.buttonSelectOperation.Size = new Size(118, 29);
            this.buttonSelectOperation.TabIndex = 1;
            this.buttonSelectOperation.Text = "Select operation...";
            this.buttonSelectOperation.UseVisualStyleBackColor = true;
            this.buttonSelectOperation.Visible = false;
            this.buttonSelectOperation.Click += new EventHandler(this.buttonSelectOperation_Click);
            // 
            // ApiConnectorUITaskEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this.tabControlMenu);
            this.Name = "ApiConnectorUITaskEditor";
            this.Size = new Size(814, 724);
            this.Load += new EventHandler(this.ApiConnectorUITaskEditor_Load);
            this.panelSelectOperation.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panelCustomOperation.ResumeLayout(false);
            this.tabControlMenu.ResumeLayout(false);
            this.tabPageOperation.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
