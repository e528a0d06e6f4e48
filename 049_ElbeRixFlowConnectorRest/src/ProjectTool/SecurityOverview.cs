/*
 * Shows a project's authorization schemes in a read-only grid, with each scheme's name, how many
 * operations use it and its type, and lets the user create, delete and locate schemes. Each New
 * button builds a blank Basic, API key or OAuth2 definition and passes it to CreateNewSecDef. That
 * method edits the definition in a property-grid dialog and, if the dialog accepts it, adds it to
 * the project, the grid and the tree. Three collections describe the same schemes:
 * project.AuthorizationSchemes, the grid rows and the child nodes of the tree root. Every add or
 * delete updates all three so they stay in step.
 */
namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using ElbeRix.Controls;
    using ElbeRix.Controls.PropertyGrid;
    using ElbeRix.Flow.Connector.Rest.Configuration;
    using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
    using ElbeRix.Flow.Connector.TaskAuthorization;

    internal class SecurityOverview : UserControl
    {
        /// <summary>
        /// Its child OperationSecurityTreeNode items mirror the project's schemes, so new and
        /// deleted schemes must be added to or removed from here as well.
        /// </summary>
        private readonly OperationSecurityTreeNodeRoot operationSecurityTreeNodeRoot;

        /// <summary>
        /// Taken from the tree root; it is the source of both the schemes and the operations that
        /// reference them.
        /// </summary>
        private readonly ConnectorProject project;

        private IContainer components;
        private Label label1;
        private Panel panelButtons;
        private Panel panel12;
        private Panel panel13;
        private Panel panel6;
        private Panel panel7;
        private TextOnlyButton buttonNewBasic;
        private Panel panel4;
        private Panel panel5;
        private TextOnlyButton buttonNewApiKey;
        private Panel panel1;
        private Panel panel3;
        private TextOnlyButton buttonNewOauth2;
        private Panel panel10;
        private Panel panel11;
        private TextOnlyButton buttonDelete;
        private Panel panel14;
        private Panel panel15;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn ColumnName;
        private DataGridViewTextBoxColumn LocationColumn;
        private DataGridViewTextBoxColumn ColumnType;
        private Panel panelTop;
        private Label label2;
        private Panel panel16;

        /// <summary>
        /// InitializeComponent must run before the loop, because dataGridView1 is created there.
        /// </summary>
        public SecurityOverview(OperationSecurityTreeNodeRoot operationSecurityTreeNodeRoot)
        {
            this.operationSecurityTreeNodeRoot = operationSecurityTreeNodeRoot;
            project = operationSecurityTreeNodeRoot.ConnectorProject;
            InitializeComponent();

            // The operation list is fetched once and reused for every scheme's count.
            var allOperations = project.GetAllOperations();
            foreach (var projectSecurityScheme in project.AuthorizationSchemes)
            {
                // Counts operations, not configurations, because Any stops at the first match. An
                // operation holding two configurations for the same scheme adds 1. If 2 of 3
                // operations reference scheme "X", the row reads "X", "2", type.
                dataGridView1.Rows.Add(projectSecurityScheme.Name, allOperations
                    .Count(o => o.AuthorizationConfigurations.Any(d =>
                        Equals(d.OperationSecurityDefinition, projectSecurityScheme))).ToString(),
                    projectSecurityScheme.AuthenticationType);
            }
        }
        
        private void buttonNewBasic_Click(object sender, EventArgs e)
        {
            var authorizationScheme = new BasicAuthorizationDefinition();
            CreateNewSecDef(authorizationScheme, "New Basic security");
        }

        /// <summary>
        /// The header is the dialog title. A new row shows "0" because a scheme that has just been
        /// created is not referenced by any operation.
        /// </summary>
        private void CreateNewSecDef(IAuthorizationDefinition secDef, string header)
        {
            var aadAdapter = new AmazingPropertyGrid
                             {
                                 CategoryComparer = UISupport.CategorySortOrder,
                                 Dock = DockStyle.Fill
                             };
            // Puts Name and Description ahead of the other properties.
            var sortOrderComparer = new SortOrderComparer { SortOrder = new List<string> { "Name", "Description" } };
            var gridAdapter = new SortedReflectingPropertyGridAdapter(secDef)
                              {
                                  NameComparer = sortOrderComparer
                              };
            gridAdapter.IgnoreProperties.Add(secDef.GetType().GetProperty("ExtensionData"));
            // The flow decides which URL properties are shown. Implicit hides TokenUrl,
            // Application and Password hide AuthorizationUrl, and Access code keeps both. Any
            // other flow string hides neither.
            if (secDef is OAuth2AuthorizationDefinition oauthScheme)
            {
                switch (oauthScheme.Flow)
                {
                    case "Access code":
                        break;
                    case "Implicit":
                        gridAdapter.IgnoreProperties.Add(oauthScheme.GetType().GetProperty("TokenUrl"));
                        break;
                    case "Application":
                    case "Password":
                        gridAdapter.IgnoreProperties.Add(oauthScheme.GetType().GetProperty("AuthorizationUrl"));
                        break;
                }
            }

            // Swaps the editor for two properties. Flow becomes a read-only label because it was
            // chosen before this dialog opened. Scopes becomes an ADD/DELETE button row, with a
            // sub-adapter that lists each scope's name and an editable description.
            gridAdapter.BeforeDisplayProperty += (sender, args) =>
            {
                if (args.PropertyInfo.Name == "Flow")
                    args.Control = new Label
                    {
                        Text = (secDef as OAuth2AuthorizationDefinition).Flow.ToString(),
                        TextAlign = ContentAlignment.MiddleLeft
                    };
                if (args.PropertyInfo.Name == "Scopes")
                {
                    var sec = secDef as OAuth2AuthorizationDefinition;
                    var kvGridAdapter = new KeyValuePropertyGridAdapter<OAuth2Scope>(sec.Scopes,
                        scope => scope.Name,
                        scope => scope.Description,
                        (scope, s) => { scope.Description = s; });
                    var btnAdd = ReusableControls.GetRowPanel();

                    var buttonNew = ReusableControls.GetEditButton();
                    buttonNew.Text = "ADD";
                    // Opens a nested dialog for a new scope, checked by rs against the existing
                    // scopes. Reassigning PropertyGridAdapter after the add rebuilds the grid so
                    // the new scope appears.
                    buttonNew.Click += (o, eventArgs) =>
                    {
                        var auth2Scope = new OAuth2Scope();
                        var g = new AmazingPropertyGrid
                                    {
                                        CategoryComparer = UISupport.CategorySortOrder,
                                    };
                        var innerAdapter = new SortedReflectingPropertyGridAdapter(auth2Scope);
                        innerAdapter.NameComparer = new SortOrderComparer { SortOrder = new List<string> { "Name", "Description" } };
                        g.PropertyGridAdapter = innerAdapter;
                        if (UISupport.ShowEditItemForm(auth2Scope, sec.Scopes, 
                                "New scope", g, rs))
                        {
                            sec.Scopes.Add(auth2Scope);
                            aadAdapter.PropertyGridAdapter = gridAdapter;
                        }
                    };
                    btnAdd.Controls.Add(buttonNew);
                    var buttonEdit = ReusableControls.GetEditButton();
                    buttonEdit.Text = "DELETE";
                    buttonEdit.Click += (o, eventArgs) =>
                    {
                        // A null result means the picker was cancelled. The adapter is reassigned
                        // either way to refresh the display.
                        var scopeToRemove = UISupport.ShowSelectItemForm(sec.Scopes.ToArray(), "Select which Scope to remove");
                        if (scopeToRemove != null)
                        {
                            sec.Scopes.Remove(scopeToRemove);
                        }
                        aadAdapter.PropertyGridAdapter = gridAdapter;
                    };
                    btnAdd.Controls.Add(buttonEdit);
                    args.Control = btnAdd;
                    args.SubAdapter = kvGridAdapter;
                }
            };
            
            // Gathers every failed rule instead of stopping at the first, so a scheme can get
            // several messages at once. Name comparison is ordinal and case-sensitive. The list
            // passed in is a ToList copy of the project's schemes, so the check runs against the
            // schemes that existed before this one was added.
            List<string> ValidateScheme(IAuthorizationDefinition security, List<IAuthorizationDefinition> list)
            {
                var result = new List<string>();
                if (string.IsNullOrWhiteSpace(security.Name))
                {
                    result.Add("Please provide a name");
                }
                if (list.Any(s => s.Name == security.Name))
                {
                    result.Add("Project already contains a security scheme with that name");
                }
                // Only API key definitions require ApiKeyName.
                if (security is ApiKeyAuthorizationDefinition key && string.IsNullOrWhiteSpace(key.ApiKeyName))
                {
                    result.Add("Please provide API key name");
                }

                return result;
            }

            // Assigned before the dialog opens, so the grid is populated with the definition's
            // properties when it first shows.
            aadAdapter.PropertyGridAdapter = gridAdapter;
            if (UISupport.ShowEditItemForm(secDef, project.AuthorizationSchemes.ToList(), header, aadAdapter,
                ValidateScheme))
            {
                project.AuthorizationSchemes.Add(secDef);
                dataGridView1.Rows.Add(secDef.Name, "0", secDef.AuthenticationType);
                operationSecurityTreeNodeRoot.Nodes.Add(new OperationSecurityTreeNode(secDef));
            }
        }

        private void buttonNewApiKey_Click(object sender, EventArgs e)
        {
            var authorizationScheme = new RestApiKeyAuthorizationDefinition();
            CreateNewSecDef(authorizationScheme, "New api key security");
        }
        
        private void buttonNewOauth2_Click(object sender, EventArgs e)
        {
            // These strings must match the cases in CreateNewSecDef's switch, or neither URL
            // property is hidden.
            var flow = UISupport.ShowSelectItemForm(new List<string>
                                                    {
                                                        "Implicit", "Password", "Application", "Access code"
                                                    },
                "Select OAuth2 Flow");
            // Null means the picker was cancelled, so no scheme is created.
            if (flow == null)
            {
                return;
            }
            
            var authorizationScheme = new OAuth2AuthorizationDefinition {Flow = flow};
            CreateNewSecDef(authorizationScheme, "Create new " + flow + " scheme");
        }
        
        /// <summary>
        /// Uses the selected row's first cell, the name, as the key. The confirm dialog defaults to
        /// No (Button2).
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (dataGridView1.SelectedRows.Count < 1)
            {
                return;
            }
            var nameOfSchemeToDelete = dataGridView1.SelectedRows[0].Cells[0].Value.ToString();
            if (MessageBox.Show($"Are you sure you want to delete scheme '{nameOfSchemeToDelete}'?", "Confirm",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                return;
            }

            foreach (var operation in project.GetAllOperations())
            {
                // Configurations are removed by name before the scheme itself, so no operation
                // keeps a reference to a scheme the project no longer holds.
                operation.AuthorizationConfigurations.RemoveAll(d => d.OperationSecurityDefinition.Name == nameOfSchemeToDelete);
            }

            // Both First calls expect a match. That holds while CreateNewSecDef and this method
            // keep the grid, tree and project in step.
            var schemeToDelete = project.AuthorizationSchemes.First(p => p.Name == nameOfSchemeToDelete);

            var tn = operationSecurityTreeNodeRoot.Nodes.OfType<OperationSecurityTreeNode>()
                .First(t => t.OperationSecurity == schemeToDelete);
            operationSecurityTreeNodeRoot.Nodes.Remove(tn);
            project.AuthorizationSchemes.Remove(schemeToDelete);

            // Removed last, because SelectedRows is still needed to find the row's index.
            dataGridView1.Rows.RemoveAt(dataGridView1.SelectedRows[0].Index);
        }

        /// <summary>
        /// Looks up the tree node by the selected row's name. FirstOrDefault means a row with no
        /// matching node does nothing.
        /// </summary>
        private void dataGridView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (dataGridView1.SelectedRows.Count == 0)
            {
                return;
            }

            var name = dataGridView1.SelectedRows[0].Cells[0].Value.ToString();
            var tn = operationSecurityTreeNodeRoot.Nodes.OfType<OperationSecurityTreeNode>()
                .FirstOrDefault(t => t.OperationSecurity.Name == name);
            if (tn != null)
            {
                // EnsureVisible expands the parent nodes and scrolls to the node before it is
                // selected.
                tn.EnsureVisible();
                tn.TreeView.SelectedNode = tn;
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
        /// Each 3-pixel panel with a 1-pixel Gainsboro inner panel draws a vertical separator
        /// between buttons. panel16 draws a 1-pixel black line above the button bar.
        /// </summary>
        private void InitializeComponent()
        {
            var alternatingCellStyle = new DataGridViewCellStyle();
            label1 = new Label();
            panelButtons = new Panel();
            panel12 = new Panel();
            panel13 = new Panel();
            panel6 = new Panel();
            panel7 = new Panel();
            buttonNewBasic = new TextOnlyButton();
            panel4 = new Panel();
            panel5 = new Panel();
            buttonNewApiKey = new TextOnlyButton();
            panel1 = new Panel();
            panel3 = new Panel();
            buttonNewOauth2 = new TextOnlyButton();
            panel10 = new Panel();
            panel11 = new Panel();
            buttonDelete = new TextOnlyButton();
            panel14 = new Panel();
            panel15 = new Panel();
            dataGridView1 = new DataGridView();
            ColumnName = new DataGridViewTextBoxColumn();
            LocationColumn = new DataGridViewTextBoxColumn();
            ColumnType = new DataGridViewTextBoxColumn();
            panelTop = new Panel();
            label2 = new Label();
            panel16 = new Panel();
            panelButtons.SuspendLayout();
            panel12.SuspendLayout();
            panel6.SuspendLayout();
            panel4.SuspendLayout();
            panel1.SuspendLayout();
            panel10.SuspendLayout();
            panel14.SuspendLayout();
            ((ISupportInitialize)dataGridView1).BeginInit();
            panelTop.SuspendLayout();
            SuspendLayout();

            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold);
            label1.Location = new Point(0, 0);
            label1.Name = "label1";
            label1.Size = new Size(271, 13);
            label1.TabIndex = 0;
            label1.Text = "Security schemes that can be applied to operations";

            panelButtons.Controls.Add(panel12);
            panelButtons.Controls.Add(panel6);
            panelButtons.Controls.Add(buttonNewBasic);
            panelButtons.Controls.Add(panel4);
            panelButtons.Controls.Add(buttonNewApiKey);
            panelButtons.Controls.Add(panel1);
            panelButtons.Controls.Add(buttonNewOauth2);
            panelButtons.Controls.Add(panel10);
            panelButtons.Controls.Add(buttonDelete);
            panelButtons.Controls.Add(panel14);
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.Location = new Point(0, 494);
            panelButtons.Name = "panelButtons";
            panelButtons.Size = new Size(645, 23);
            panelButtons.TabIndex = 8;

            panel12.Controls.Add(panel13);
            panel12.Dock = DockStyle.Right;
            panel12.Location = new Point(549, 0);
            panel12.Name = "panel12";
            panel12.Padding = new Padding(1);
            panel12.Size = new Size(3, 23);
            panel12.TabIndex = 12;

            panel13.BackColor = Color.Gainsboro;
            panel13.Dock = DockStyle.Fill;
            panel13.Location = new Point(1, 1);
            panel13.Name = "panel13";
            panel13.Size = new Size(1, 21);
            panel13.TabIndex = 8;

            panel6.Controls.Add(panel7);
            panel6.Dock = DockStyle.Left;
            panel6.Location = new Point(447, 0);
            panel6.Name = "panel6";
            panel6.Padding = new Padding(1);
            panel6.Size = new Size(3, 23);
            panel6.TabIndex = 10;

            panel7.BackColor = Color.Gainsboro;
            panel7.Dock = DockStyle.Fill;
            panel7.Location = new Point(1, 1);
            panel7.Name = "panel7";
            panel7.Size = new Size(1, 21);
            panel7.TabIndex = 8;

            buttonNewBasic.ActiveForeColor = Color.FromArgb(0, 0, 64);
            buttonNewBasic.DisabledForeColor = Color.LightGray;
            buttonNewBasic.Dock = DockStyle.Left;
            buttonNewBasic.DrawLines = false;
            buttonNewBasic.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            buttonNewBasic.ForeColor = Color.Gray;
            buttonNewBasic.HoverForeColor = Color.FromArgb(0, 192, 192);
            buttonNewBasic.Location = new Point(301, 0);
            buttonNewBasic.Name = "buttonNewBasic";
            buttonNewBasic.SelectedTab = false;
            buttonNewBasic.Size = new Size(146, 23);
            buttonNewBasic.TabIndex = 2;
            buttonNewBasic.Text = "NEW BASIC";
            buttonNewBasic.Click += buttonNewBasic_Click;

            panel4.Controls.Add(panel5);
            panel4.Dock = DockStyle.Left;
            panel4.Location = new Point(298, 0);
            panel4.Name = "panel4";
            panel4.Padding = new Padding(1);
            panel4.Size = new Size(3, 23);
            panel4.TabIndex = 9;

            panel5.BackColor = Color.Gainsboro;
            panel5.Dock = DockStyle.Fill;
            panel5.Location = new Point(1, 1);
            panel5.Name = "panel5";
            panel5.Size = new Size(1, 21);
            panel5.TabIndex = 8;

            buttonNewApiKey.ActiveForeColor = Color.FromArgb(0, 0, 64);
            buttonNewApiKey.DisabledForeColor = Color.LightGray;
            buttonNewApiKey.Dock = DockStyle.Left;
            buttonNewApiKey.DrawLines = false;
            buttonNewApiKey.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            buttonNewApiKey.ForeColor = Color.Gray;
            buttonNewApiKey.HoverForeColor = Color.FromArgb(0, 192, 192);
            buttonNewApiKey.Location = new Point(152, 0);
            buttonNewApiKey.Name = "buttonNewApiKey";
            buttonNewApiKey.SelectedTab = false;
            buttonNewApiKey.Size = new Size(146, 23);
            buttonNewApiKey.TabIndex = 5;
            buttonNewApiKey.Text = "NEW API KEY";
            buttonNewApiKey.Click += buttonNewApiKey_Click;

            panel1.Controls.Add(panel3);
            panel1.Dock = DockStyle.Left;
            panel1.Location = new Point(149, 0);
            panel1.Name = "panel1";
            panel1.Padding = new Padding(1);
            panel1.Size = new Size(3, 23);
            panel1.TabIndex = 7;

            panel3.BackColor = Color.Gainsboro;
            panel3.Dock = DockStyle.Fill;
            panel3.Location = new Point(1, 1);
            panel3.Name = "panel3";
            panel3.Size = new Size(1, 21);
            panel3.TabIndex = 8;

            buttonNewOauth2.ActiveForeColor = Color.FromArgb(0, 0, 64);
            buttonNewOauth2.DisabledForeColor = Color.LightGray;
            buttonNewOauth2.Dock = DockStyle.Left;
            buttonNewOauth2.DrawLines = false;
            buttonNewOauth2.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            buttonNewOauth2.ForeColor = Color.Gray;
            buttonNewOauth2.HoverForeColor = Color.FromArgb(0, 192, 192);
            buttonNewOauth2.Location = new Point(3, 0);
            buttonNewOauth2.Name = "buttonNewOauth2";
            buttonNewOauth2.SelectedTab = false;
            buttonNewOauth2.Size = new Size(146, 23);
            buttonNewOauth2.TabIndex = 6;
            buttonNewOauth2.Text = "NEW OAUTH2";
            buttonNewOauth2.Click += buttonNewOauth2_Click;

            panel10.Controls.Add(panel11);
            panel10.Dock = DockStyle.Left;
            panel10.Location = new Point(0, 0);
            panel10.Name = "panel10";
            panel10.Padding = new Padding(1);
            panel10.Size = new Size(3, 23);
            panel10.TabIndex = 11;

            panel11.BackColor = Color.Gainsboro;
            panel11.Dock = DockStyle.Fill;
            panel11.Location = new Point(1, 1);
            panel11.Name = "panel11";
            panel11.Size = new Size(1, 21);
            panel11.TabIndex = 8;

            buttonDelete.ActiveForeColor = Color.Black;
            buttonDelete.DisabledForeColor = Color.LightGray;
            buttonDelete.Dock = DockStyle.Right;
            buttonDelete.DrawLines = false;
            buttonDelete.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            buttonDelete.ForeColor = Color.Gray;
            buttonDelete.HoverForeColor = Color.FromArgb(0, 192, 192);
            buttonDelete.Location = new Point(552, 0);
            buttonDelete.Name = "buttonDelete";
            buttonDelete.SelectedTab = false;
            buttonDelete.Size = new Size(90, 23);
            buttonDelete.TabIndex = 3;
            buttonDelete.Text = "DELETE";
            buttonDelete.Click += buttonDelete_Click;

            panel14.Controls.Add(panel15);
            panel14.Dock = DockStyle.Right;
            panel14.Location = new Point(642, 0);
            panel14.Name = "panel14";
            panel14.Padding = new Padding(1);
            panel14.Size = new Size(3, 23);
            panel14.TabIndex = 13;

            panel15.BackColor = Color.Gainsboro;
            panel15.Dock = DockStyle.Fill;
            panel15.Location = new Point(1, 1);
            panel15.Name = "panel15";
            panel15.Size = new Size(1, 21);
            panel15.TabIndex = 8;

            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeRows = false;
            alternatingCellStyle.BackColor = Color.WhiteSmoke;
            dataGridView1.AlternatingRowsDefaultCellStyle = alternatingCellStyle;
            dataGridView1.BackgroundColor = Color.White;
            dataGridView1.BorderStyle = BorderStyle.None;
            dataGridView1.CellBorderStyle = DataGridViewCellBorderStyle.SingleVertical;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { ColumnName, LocationColumn, ColumnType });
            dataGridView1.Dock = DockStyle.Fill;
            dataGridView1.Location = new Point(0, 29);
            dataGridView1.MultiSelect = false;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.Size = new Size(645, 464);
            dataGridView1.TabIndex = 7;
            dataGridView1.MouseDoubleClick += dataGridView1_MouseDoubleClick;

            ColumnName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ColumnName.HeaderText = "Name";
            ColumnName.Name = "ColumnName";
            ColumnName.ReadOnly = true;

            LocationColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            LocationColumn.HeaderText = "Used by operations";
            LocationColumn.Name = "LocationColumn";
            LocationColumn.ReadOnly = true;

            ColumnType.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ColumnType.HeaderText = "Type";
            ColumnType.Name = "ColumnType";
            ColumnType.ReadOnly = true;

            panelTop.Controls.Add(label2);
            panelTop.Dock = DockStyle.Top;
            panelTop.Location = new Point(0, 0);
            panelTop.Name = "panelTop";
            panelTop.Size = new Size(645, 29);
            panelTop.TabIndex = 9;

            label2.Dock = DockStyle.Fill;
            label2.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label2.Location = new Point(0, 0);
            label2.Name = "label2";
            label2.Size = new Size(645, 29);
            label2.TabIndex = 1;
            label2.Text = "Authorization schemes that can be applied to operations";
            label2.TextAlign = ContentAlignment.MiddleLeft;

            panel16.BackColor = Color.Black;
            panel16.Dock = DockStyle.Bottom;
            panel16.Location = new Point(0, 493);
            panel16.Name = "panel16";
            panel16.Size = new Size(645, 1);
            panel16.TabIndex = 14;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(dataGridView1);
            Controls.Add(panel16);
            Controls.Add(panelButtons);
            Controls.Add(panelTop);
            Controls.Add(label1);
            Font = new Font("Segoe UI", 8.25F);
            Name = "SecurityOverview";
            Size = new Size(645, 517);
            panelButtons.ResumeLayout(false);
            panel12.ResumeLayout(false);
            panel6.ResumeLayout(false);
            panel4.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel10.ResumeLayout(false);
            panel14.ResumeLayout(false);
            ((ISupportInitialize)dataGridView1).EndInit();
            panelTop.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
        
        /// <summary>
        /// Validates a new OAuth2 scope for the ADD button. Unlike scheme names, IsNullOrEmpty lets
        /// a whitespace-only name pass the first check. The duplicate check compares names
        /// ordinally against the list passed in. For example, adding "read" when "read" already
        /// exists yields one message, and an empty name yields one or two, depending on whether an
        /// existing scope also has an empty name.
        /// </summary>
        internal static List<string> rs(OAuth2Scope auth2Scope, List<OAuth2Scope> list)
        {
            var result = new List<string>();
            if (string.IsNullOrEmpty(auth2Scope.Name))
            {
                result.Add("Please provide a name for scope");
            }
            if (list.Any(s => s.Name == auth2Scope.Name))
            {
                result.Add("Scope with that name already exists");
            }

            return result;
        }

    }
}
