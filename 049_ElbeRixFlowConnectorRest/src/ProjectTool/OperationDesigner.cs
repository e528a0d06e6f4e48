/*
 * A Windows Forms dialog for designing and test-running one REST operation of a connector project.
 * The constructor sets up two Scintilla editors, one for the request body and one for the response
 * body. It fills the request body model tree and the expected output tree, and sets up the
 * authorization panels from the operation's authorization configurations. It also builds a list
 * pairing each parameter with a test value, restoring saved values when the operation carries a
 * test session. The parameters tab hosts a ParametersOverview whose events keep that list in step
 * and refresh the URL, and OK stores the session from GetTestSession on the operation before
 * closing.
 */
namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Windows.Forms;

    using Microsoft.Practices.Unity;

    using ElbeRix.Flow.Connector.Rest.Configuration;
    using ElbeRix.Flow.Connector.Rest.Properties;
    using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
    using ElbeRix.Flow.Connector.TaskAuthorization;
    using ElbeRix.Flow.Engine;
    using ElbeRix.Framework;
    using ElbeRix.Framework.Diagnostic;
    using System.IO;
    using System.Xml.Serialization;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography.X509Certificates;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json;
    using System.Drawing;
    using ElbeRix.Framework.Json;
    using NJsonSchema;

    internal partial class OperationDesigner : Form
    {
        /// <summary>
        /// Each operation parameter paired with the test value typed for it. The constructor
        /// rebuilds it, the ParametersOverview event handlers keep it in sync, and it is handed to
        /// that control in design mode, so the control and this list share the same entries.
        /// </summary>
        private readonly List<ParameterWithValue> parametersWithValues = new List<ParameterWithValue>();
        private readonly ConnectorProject project;
        private readonly Operation operation;
        /// <summary>
        /// The parameters control currently hosted in the parameters tab. LoadParametersControl
        /// replaces it and first detaches its handlers from the previous instance.
        /// </summary>
        private ParametersOverview parametersOverview;
        private OperationTreeNode operationTreeNode;
        private readonly IOperationProgressInfo operationProgressInfo;
        /// <summary>
        /// Editor for the outgoing request body. When a saved test session exists, its text is
        /// restored from that session's BodyContent.
        /// </summary>
        private readonly ScintillaNET.Scintilla scintilla = new ScintillaNET.Scintilla();

        /// <summary>
        /// Editor placed in the output body tab for the response body. It gets the same margin and
        /// indentation setup as the request editor.
        /// </summary>
        private readonly ScintillaNET.Scintilla outputBodyScintilla = new ScintillaNET.Scintilla();

        /// <summary>
        /// Tree model bound to variableView at the end of the constructor.
        /// </summary>
        private VariableValueTreeModel viewmodel = new VariableValueTreeModel();

        private Assembly projectModels;

        private HttpResponseMessage latestResponse;

        private FileInfo streamBody;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox textBoxUrl;
        private System.Windows.Forms.TextBox textBoxOperationPath;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxBaseUrl;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageHeaders;
        private System.Windows.Forms.TabPage tabPageBody;
        private System.Windows.Forms.TabPage tabPageResponse;
        private System.Windows.Forms.Panel panelScintilla;
        private System.Windows.Forms.Button buttonSendRequest;
        private System.Windows.Forms.Button buttonEditOperation;
        private System.Windows.Forms.Panel panel19;
        private System.Windows.Forms.Panel panel20;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Panel panel21;
        private System.Windows.Forms.TreeView treeViewModel;
        private System.Windows.Forms.Panel panel23;
        private ElbeRix.Controls.TextOnlyButton textOnlyButtonSelectOtherModel;
        private System.Windows.Forms.Panel panel32;
        private System.Windows.Forms.Panel panel33;
        private ElbeRix.Controls.TextOnlyButton textOnlyButtonExample;
        private System.Windows.Forms.Panel panel34;
        private System.Windows.Forms.Panel panel35;
        private System.Windows.Forms.Panel panel22;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Panel panelOutgoingBodyButtons;
        private System.Windows.Forms.Panel panel37;
        private System.Windows.Forms.Panel panel38;
        private ElbeRix.Controls.TextOnlyButton textOnlyButtonCreateModel;
        private System.Windows.Forms.Panel panel39;
        private System.Windows.Forms.Panel panel40;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TreeView treeViewExpectedModel;
        private System.Windows.Forms.Panel panel41;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tabPageOutputHeaders;
        private System.Windows.Forms.DataGridView dataGridViewResponseHeaders;
        private System.Windows.Forms.TabPage tabPageOutputBody;
        private System.Windows.Forms.Panel panelOutputBodyScintillaPanel;
        private System.Windows.Forms.Panel panel43;
        private System.Windows.Forms.Label labelHttpStatusCode;
        private System.Windows.Forms.Panel panel42;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label labelParsedOk;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewCheckBoxColumn3;
        private System.Windows.Forms.DataGridView dataGridViewOutgoingHeaders;
        private System.Windows.Forms.TabPage tabPageAuthorization;
        private System.Windows.Forms.Panel panelToken;
        private System.Windows.Forms.TextBox textBoxToken;
        private System.Windows.Forms.Panel panelApiKey;
        private System.Windows.Forms.Panel panelBasicAuth;
        private System.Windows.Forms.Panel panelNoAuth;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox textBoxBasicAuthPassword;
        private System.Windows.Forms.Label labelBasicPassword;
        private System.Windows.Forms.TextBox textBoxBasicAuthUser;
        private System.Windows.Forms.Label labelBasicUsername;
        /// <summary>
        /// Grid rows hold the API key name in cell 0, the entered value in cell 1 and the key
        /// location in cell 2, matching the order used by Rows.Add in SetupAuthorizationSection.
        /// </summary>
        private System.Windows.Forms.DataGridView dataGridViewApiKeys;
        private System.Windows.Forms.Panel panel44;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private System.Windows.Forms.DataGridViewTextBoxColumn ApiKeyLocationColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.Panel panel45;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Panel panel46;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Panel panel47;
        private System.Windows.Forms.Panel panel48;
        private System.Windows.Forms.Panel panel49;
        private System.Windows.Forms.Panel panel58;
        private System.Windows.Forms.Panel panel59;
        private ElbeRix.Controls.TextOnlyButton textOnlyButtonDeleteOutput;
        private System.Windows.Forms.Panel panel60;
        private System.Windows.Forms.Panel panel61;
        private System.Windows.Forms.TabPage tabPageParameters;
        private System.Windows.Forms.ComboBox comboBoxContentType;
        private System.Windows.Forms.Button buttonLoadStream;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fromUrlToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fromPostmanCollectionToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSaveSession;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemOpenSession;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel15;
        private System.Windows.Forms.TabPage tabPagePreview;
        private System.Windows.Forms.Button buttonPreview;
        private Aga.Controls.Tree.TreeViewAdv variableView;
        private Aga.Controls.Tree.TreeColumn variableColumn;
        private Aga.Controls.Tree.TreeColumn valueColumn;
        private System.Windows.Forms.Panel panelOutputHeaders;
        private System.Windows.Forms.Panel panel13;
        private System.Windows.Forms.Panel panel14;
        private ElbeRix.Controls.TextOnlyButton textOnlyButtonAddHeaderToOutput;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel8;
        private ElbeRix.Controls.TextOnlyButton textOnlyButtonRemoveHeaderFromOutput;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.Panel panel10;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.Panel panel12;
        private System.Windows.Forms.Panel panelBodyFormat;
        private System.Windows.Forms.Panel panel18;
        private System.Windows.Forms.Panel panel24;
        private ElbeRix.Controls.TextOnlyButton textOnlyButtonFormat;
        private System.Windows.Forms.Panel panel25;
        private System.Windows.Forms.Panel panel26;
        private System.Windows.Forms.Panel panel27;
        private System.Windows.Forms.Panel panel28;
        private System.Windows.Forms.PictureBox pictureBox1;

        public OperationDesigner(ConnectorProject project, OperationTreeNode operationTreeNode, IOperationProgressInfo operationProgressInfo)
        {
            // Runs first because every designer control touched below, such as the tree views,
            // panels and grids, must exist before it is configured.
            InitializeComponent();
            UISupport.SetupTreeView(this.treeViewExpectedModel);
            UISupport.SetupTreeView(this.treeViewModel);
            this.project = project;
            this.operation = operationTreeNode.Operation;
            this.operationTreeNode = operationTreeNode;
            this.operationProgressInfo = operationProgressInfo;

            // Margin 2 becomes a 20-pixel symbol margin and margin 0 a 28-pixel line-number
            // margin, and the output editor gets the same layout below.
            this.scintilla.Margins[2].Type = ScintillaNET.MarginType.Symbol;
            this.scintilla.Margins[2].Width = 20;

            this.scintilla.Margins[0].Type = ScintillaNET.MarginType.Number;
            this.scintilla.Margins[0].Width = 28;

            // Fill docking makes the editor take up the whole panel it is added to a few lines
            // further down.
            this.scintilla.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scintilla.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.scintilla.Indentation.SmartIndentType = ScintillaNET.SmartIndent.CPP;
            this.scintilla.Indentation.ShowGuides = true;

            this.outputBodyScintilla.Margins[0].Type = ScintillaNET.MarginType.Number;
            this.outputBodyScintilla.Margins[0].Width = 28;

            this.outputBodyScintilla.Dock = System.Windows.Forms.DockStyle.Fill;
            this.outputBodyScintilla.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.outputBodyScintilla.Margins[2].Type = ScintillaNET.MarginType.Symbol;
            this.outputBodyScintilla.Margins[2].Width = 20;
            this.outputBodyScintilla.Indentation.SmartIndentType = ScintillaNET.SmartIndent.CPP;
            this.outputBodyScintilla.Indentation.ShowGuides = true;

            AdjustUIBasedOnHttpMethod();

            this.panelScintilla.Controls.Add(this.scintilla);
            this.panelOutputBodyScintillaPanel.Controls.Add(this.outputBodyScintilla);

            // Takes the icon of whichever form is active when the dialog is built; if no form is
            // active, null is assigned.
            Icon = System.Windows.Forms.Form.ActiveForm?.Icon;

            textBoxOperationPath.Text = operation.Resource;
            buttonSendRequest.Text = "Send " + operation.HttpMethod + " request";
            // Starts from the operation's Content-Type entity header, or empty text when the
            // header is missing; a saved session may override it further down.
            comboBoxContentType.Text = this.operation.EntityHeaders.ContentType?.Value ?? string.Empty;

            // Only the first body parameter's model is shown. The example button is enabled only
            // when that model exists, and it keeps its designer state when the operation has no
            // body parameters.
            if (operation.Input.HasBodyParameters)
            {
                if (operation.Input.BodyParameters[0].Model != null)
                {
                    var m = new ModelTreeNode(operation.Input.BodyParameters[0].Model, false, true);
                    treeViewModel.Nodes.Add(m);
                    m.Expand();
                    textOnlyButtonExample.Enabled = true;
                }
                else
                {
                    textOnlyButtonExample.Enabled = false;
                }
            }

            RefreshOutputTreeView();

            SetupAuthorizationSection();

            // Every current parameter starts with an empty test value, so parameters that no saved
            // session mentions stay blank.
            parametersWithValues.Clear();
            parametersWithValues.AddRange(operation.Input.AllParameters.Select(p => new ParameterWithValue() { Parameter = p, TestValue = "" }));

            // Restores the last test inputs saved on the operation, including base URL, basic
            // credentials, token, parameter values, API keys, content type and body.
            if (operation.TestSession != null)
            {
                textBoxBaseUrl.Text = operation.TestSession.BaseUrl;
                textBoxBasicAuthUser.Text = operation.TestSession.BasicAdminUser;
                textBoxBasicAuthPassword.Text = operation.TestSession.BasicAdminPassword;
                textBoxToken.Text = operation.TestSession.Token;

                foreach (var testSessionParameterValue in operation.TestSession.ParameterValues)
                {
                    // Saved values are matched by parameter name and kind rather than by object
                    // identity; values for parameters the operation no longer has are ignored.
                    var pwv = parametersWithValues.FirstOrDefault(pv => pv.Parameter.Name == testSessionParameterValue.Parameter.Name && pv.Parameter.ParameterKind == testSessionParameterValue.Parameter.ParameterKind);
                    if (pwv != null)
                    {
                        pwv.TestValue = testSessionParameterValue.TestValue;
                    }
                }

                // API key values are restored by key name from cell 0. This relies on
                // SetupAuthorizationSection, called above, having already added one row per key
                // definition.
                for (int i = 0; i < dataGridViewApiKeys.Rows.Count; i++)
                {
                    if (operation.TestSession.ApiKeyValues != null && operation.TestSession.ApiKeyValues.ContainsKey(dataGridViewApiKeys.Rows[i].Cells[0].Value.ToString()))
                    {
                        dataGridViewApiKeys.Rows[i].Cells[1].Value = operation.TestSession.ApiKeyValues[dataGridViewApiKeys.Rows[i].Cells[0].Value.ToString()];
                    }
                }

                // A saved content type found among the combo items is selected. Otherwise IndexOf
                // gives -1, and the text is set directly; for example, a saved "text/csv" that is
                // not listed leaves SelectedIndex at -1 and the text "text/csv".
                if (!string.IsNullOrWhiteSpace(operation.TestSession.ContentType))
                {
                    comboBoxContentType.SelectedIndex = comboBoxContentType.Items.IndexOf(operation.TestSession.ContentType);
                    if (comboBoxContentType.SelectedIndex == -1)
                    {
                        comboBoxContentType.Text = operation.TestSession.ContentType;
                    }
                }


                // Runs after the credentials and API key values are restored, so the authorization
                // header is built from the saved inputs.
                RefreshAuthorizationHeader();
                this.scintilla.Text = operation.TestSession.BodyContent;
            }


            // Called only after parametersWithValues holds the restored test values, so the
            // control shows them from the start.
            LoadParametersControl();

            // Binds the variable tree. The first column shows an icon and the Name property, and
            // the second shows the Trinket.Value path; neither column is editable.
            this.variableView.Model = this.viewmodel;
            this.variableView.NodeControls.Add(new VariableNodeIcon() { ParentColumn = variableColumn });
            this.variableView.NodeControls.Add(new Aga.Controls.Tree.NodeControls.NodeTextBox() { DataPropertyName = "Name", EditEnabled = false, ParentColumn = variableColumn, UseCompatibleTextRendering = true });
            this.variableView.NodeControls.Add(new Aga.Controls.Tree.NodeControls.NodeTextBox() { DataPropertyName = "Trinket.Value", EditEnabled = false, ParentColumn = valueColumn, UseCompatibleTextRendering = true });
            // Odd rows (1, 3, 5, ...) are filled AliceBlue across the full form width, giving
            // alternating stripes.
            this.variableView.RowDraw += (s, e) => { if (e.Row % 2 == 1) { e.Graphics.FillRectangle(Brushes.AliceBlue, new RectangleF(e.RowRect.Location, new SizeF(this.Width, e.RowRect.Height))); } };
        }

        /// <summary>
        /// Builds a fresh ParametersOverview over the operation node's parameter root and hosts it
        /// alone in the parameters tab. It can be called again, since it unhooks the previous
        /// instance.
        /// </summary>
        private void LoadParametersControl()
        {
            // Detaching the old control's handlers stops a replaced instance from still changing
            // parametersWithValues or refreshing the URL.
            if (this.parametersOverview != null)
            {
                this.parametersOverview.ParameterAdded -= this.ParametersOverviewOnParameterAdded;
                this.parametersOverview.ParameterDeleted -= this.ParametersOverviewOnParameterDeleted;
                this.parametersOverview.ParameterTestValueChanged -= this.ParametersOverviewOnParameterTestValueChanged;
            }

            // First() throws InvalidOperationException if the operation tree node has no
            // ParameterTreeNodeRoot child.
            this.parametersOverview = new ParametersOverview(this.operationTreeNode.Nodes.OfType<ParameterTreeNodeRoot>().First());
            this.parametersOverview.SetupForDesignMode(this.parametersWithValues);

            this.parametersOverview.Dock = DockStyle.Fill;
            this.parametersOverview.ParameterAdded += this.ParametersOverviewOnParameterAdded;
            this.parametersOverview.ParameterDeleted += this.ParametersOverviewOnParameterDeleted;
            this.parametersOverview.ParameterTestValueChanged += this.ParametersOverviewOnParameterTestValueChanged;
            // Clearing the tab first ensures only the new overview is shown and an old one is not
            // left stacked underneath.
            this.tabPageParameters.Controls.Clear();

            this.tabPageParameters.Controls.Add(this.parametersOverview);
        }

        /// <summary>
        /// Finds the entry by parameter reference and updates its test value. An unknown parameter
        /// is ignored, but the URL is refreshed in either case.
        /// </summary>
        private void ParametersOverviewOnParameterTestValueChanged(object sender, ParameterTestValueChangedEventArgs args)
        {
            var p = this.parametersWithValues.FirstOrDefault(p2 => p2.Parameter == args.Parameter);
            if (p != null)
            {
                p.TestValue = args.TestValue;
            }

            this.RefreshActualUrl();
        }

        /// <summary>
        /// Removes every entry referring to the deleted parameter, then rebuilds the displayed URL
        /// without it.
        /// </summary>
        private void ParametersOverviewOnParameterDeleted(object sender, ParameterTestValueChangedEventArgs args)
        {
            this.parametersWithValues.RemoveAll(p => p.Parameter == args.Parameter);
            this.RefreshActualUrl();
        }

        /// <summary>
        /// Appends the new parameter with the test value reported by the control; unlike the other
        /// two handlers, this one does not refresh the URL.
        /// </summary>
        private void ParametersOverviewOnParameterAdded(object sender, ParameterTestValueChangedEventArgs args)
        {
            this.parametersWithValues.Add(new ParameterWithValue() { Parameter = args.Parameter, TestValue = args.TestValue });
        }

        /// <summary>
        /// Chooses which authorization panels are visible and lays them out from the types of the
        /// operation's authorization definitions, and fills the API key grid.
        /// </summary>
        private void SetupAuthorizationSection()
        {
            // With no configurations, the no-auth and token panels are shown, the basic and API
            // key panels are hidden, and the method returns early. When configurations exist,
            // panelNoAuth's visibility is left unchanged.
            if (operation.AuthorizationConfigurations.Count == 0)
            {
                panelNoAuth.Visible = true;
                panelToken.Visible = true;
                panelBasicAuth.Visible = false;
                panelApiKey.Visible = false;
                return;
            }

            if (operation.AuthorizationConfigurations.Any(a => a.OperationSecurityDefinition is BasicAuthorizationDefinition))
            {
                panelBasicAuth.Visible = true;
            }
            else
            {
                panelBasicAuth.Visible = false;
            }

            if (operation.AuthorizationConfigurations.Any(a => a.OperationSecurityDefinition is RestApiKeyAuthorizationDefinition))
            {
                // The API key panel fills the tab unless an OAuth2 definition is also present; in
                // that case it is re-docked to the top at 120 pixels to leave room for the token
                // panel.
                panelApiKey.Dock = DockStyle.Fill;
                panelApiKey.Visible = true;
                foreach (var item in operation.AuthorizationConfigurations.Where(a => a.OperationSecurityDefinition is RestApiKeyAuthorizationDefinition))
                {
                    var authDef = item.OperationSecurityDefinition as RestApiKeyAuthorizationDefinition;
                    if (authDef != null)
                    {
                        // A key name already present in the grid is not added again, so two
                        // definitions sharing a name produce one row. New rows get an empty value
                        // and the definition's location.
                        var alreadyAdded = false;
                        foreach (DataGridViewRow rows in dataGridViewApiKeys.Rows)
                        {
                            if (rows.Cells[0].Value.ToString() == (authDef as ApiKeyAuthorizationDefinition).ApiKeyName)
                            {

                                alreadyAdded = true;
                            }
                        }
                        if (!alreadyAdded)
                        {
                            this.dataGridViewApiKeys.Rows.Add((authDef as ApiKeyAuthorizationDefinition).ApiKeyName, "", authDef.Location);
                        }
                    }
                }
            }
            else
            {
                panelApiKey.Visible = false;
            }

            if (operation.AuthorizationConfigurations.Any(a => a.OperationSecurityDefinition is OAuth2AuthorizationDefinition))
            {
                panelApiKey.Dock = DockStyle.Top;
                panelApiKey.Height = 120;
                panelToken.Visible = true;
            }
            else
            {
                panelToken.Visible = false;
            }
        }

        /// <summary>
        /// Rebuilds the expected-output tree from scratch: one root for the operation output and
        /// one child per output parameter, with its model nested beneath where there is one.
        /// </summary>
        private void RefreshOutputTreeView()
        {
            // Clearing first keeps repeated calls from piling up duplicate roots.
            treeViewExpectedModel.Nodes.Clear();
            var outputNode = new OutputParameterTreeNodeRoot(operation.Output);

            // Parameters are listed by ascending Priority; for example, priorities 2 and 1 are
            // shown as the priority 1 entry first.
            foreach (var item in this.operation.Output.OutputParameters.OrderBy(op => op.Priority))
            {
                var opnode = new OutputParameterTreeNode(item);
                //show status code
                opnode.Text += ", Http Status Code: " + opnode.OutputParameter.HttpStatusCode.ToString();
                // For an array whose innermost type is a model, that innermost model is shown with
                // image 14. An object output shows its own model, and any other type gets no child
                // node.
                if (item.IsArray && item.Item != null && item.Item.InnerMostTypeIsModel)
                {
                    var modelNode = new ModelTreeNode(item.Item.InnerMostModel, false, true);
                    modelNode.ImageIndex = 14;
                    modelNode.SelectedImageIndex = 14;
                    opnode.Nodes.Add(modelNode);

                }
                else if (item.OutputParameterType == OutputParameterType.Object)
                {
                    var modelNode = new ModelTreeNode(item.Model, false, true);
                    opnode.Nodes.Add(modelNode);
                }

                outputNode.Nodes.Add(opnode);
            }

            treeViewExpectedModel.Nodes.Add(outputNode);
            outputNode.Expand();

        }

        /// <summary>
        /// The test session is written to the operation only on OK; closing the form any other way
        /// leaves the previously stored session unchanged.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            operation.TestSession = GetTestSession();
            Close();
        }
    }
}
