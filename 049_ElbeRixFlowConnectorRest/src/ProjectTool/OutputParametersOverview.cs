/*
 * Lists the output parameters of one REST operation, or the project's global outputs, in a
 * read-only grid. It keeps that grid, a tree node collection and the backing parameter list in
 * step as outputs are added or deleted. Each constructor fills the grid from its source. The
 * buttons add a new output, a default output (status code -1, shown as "Default") or, for
 * operations only, a global output, and delete the selected row. Rows are tied back to parameters
 * and tree nodes through the status code text in column 0 and the priority text in column 3, so
 * those two cells must keep their formats.
 */
using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
	/// <summary>
	/// Every add or delete changes the grid row, allParameters and root.Nodes together; if one of
	/// them is left out, later double-click and delete lookups miss or pick the wrong entry.
	/// </summary>
	class OutputParametersOverview : UserControl
	{
		/// <summary>
		/// Its child OutputParameterTreeNodes mirror the grid rows, and the delete and double-click
		/// handlers search them.
		/// </summary>
		private readonly TreeNode root;
		/// <summary>
		/// In operation mode this is the list object returned by the operation, so adds and removes
		/// here change the operation itself; in global mode it is a copy of project.Outputs values,
		/// which is why global adds and deletes also update project.Outputs.
		/// </summary>
		private readonly List<OutputParameter> allParameters;
		private readonly ConnectorProject project;
		/// <summary>
		/// Set only by the global constructor; it makes new outputs take a project-wide key, and it
		/// makes deletes remove that key from project.Outputs.
		/// </summary>
		private readonly bool isGlobalParameterOverview;

		private IContainer components;
		private TextOnlyButton buttonDelete;
		private DataGridView dataGridView1;
		private Panel panelButtons;
		private Panel panel2;
		private Panel panel8;
		private Panel panel9;
		private TextOnlyButton buttonOutputParameter;
		private Panel panel10;
		private Panel panel11;
		private Panel panel12;
		private Panel panel13;
		private Panel panel14;
		private Panel panel15;
		private Panel panelTop;
		private Label label2;
		private Panel panel1;
		private Panel panel3;
		private TextOnlyButton buttonDefaultOutput;
		private TextOnlyButton buttonAddGlobal;
		private Panel panel4;
		private Panel panel5;
		/// <summary>
		/// Handlers read the cells by index: 0 is the status code or "Default", 1 the name, 2 the
		/// type text and 3 the priority.
		/// </summary>
		private DataGridViewTextBoxColumn ColumnHttpStatusCode;
		private DataGridViewTextBoxColumn ColumnName;
		private DataGridViewTextBoxColumn LocationColumn;
		private DataGridViewTextBoxColumn ColumnPriority;

		public OutputParametersOverview(OutputParameterTreeNodeRoot root)
		{
			InitializeComponent();

			allParameters = root.OperationOutput.OutputParameters;
			this.root = root;
			this.project = root.OperationOutput.RestOperation.RestProject;

			// The type text is the ParameterType name, replaced by the model name for object
			// outputs and prefixed for arrays; for example, an array of a model named Order shows
			// "Array of Order".
			foreach (OutputParameter parameter in allParameters)
			{
				string type = parameter.ParameterType.ToString();
				if (parameter.OutputParameterType == OutputParameterType.Object)
					type = parameter.Model?.Name;
				if (parameter.IsArray)
					type = "Array of " + type;

				// Status code -1 marks the default output, and an operation may hold only one, so
				// finding it disables the NEW DEFAULT OUTPUT button.
				if (parameter.HttpStatusCode == -1)
				{
					dataGridView1.Rows.Add("Default", parameter.Name, type, parameter.Priority.ToString());
					buttonDefaultOutput.Enabled = false;
				}
				else
					dataGridView1.Rows.Add(parameter.HttpStatusCode.ToString(), parameter.Name, type, parameter.Priority.ToString());
			}
		}

		public OutputParametersOverview(GlobalOutputTreeNodeRoot root)
		{
			InitializeComponent();

			isGlobalParameterOverview = true;
			allParameters = root.Project.Outputs.Values.ToList();
			// A global overview has no operation to add globals to, so the ADD GLOBAL button and
			// the separator beside it are taken out of the button bar.
			panelButtons.Controls.Remove(buttonAddGlobal);
			panelButtons.Controls.Remove(panel4);
			this.project = root.Project;
			this.root = root;

			foreach (OutputParameter parameter in project.Outputs.Values)
			{
				string type = parameter.ParameterType.ToString();
				if (parameter.OutputParameterType == OutputParameterType.Object)
					type = parameter.Model.Name;
				if (parameter.IsArray)
					type = "Array of " + type;

				if (parameter.HttpStatusCode == -1)
					dataGridView1.Rows.Add("Default", parameter.Name, type, parameter.Priority.ToString());
				else
					dataGridView1.Rows.Add(parameter.HttpStatusCode.ToString(), parameter.Name, type, parameter.Priority.ToString());
			}
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			if (dataGridView1.SelectedRows.Count < 1)
				return;

			// Column 0 holds either "Default" or the status code as text, in the format of
			// HttpStatusCode.ToString(); a status code is matched together with the priority in
			// column 3, as in the double-click handler.
			string nameOfParameterToDelete = dataGridView1.SelectedRows[0].Cells[0].Value.ToString();

			OutputParameter parameterToDelete;
			if (nameOfParameterToDelete == "Default")
			{
				parameterToDelete = allParameters.First(p => p.HttpStatusCode == -1);
				if (MessageBox.Show("Are you sure you want to delete output handling of all not specified http status codes?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.No)
					return;
			}
			else
			{
				string prio = dataGridView1.SelectedRows[0].Cells[3].Value.ToString();
				// A status code alone does not identify a row; for example, two "404" rows with
				// priorities 1 and 2 are told apart by the priority text.
				parameterToDelete = allParameters.FirstOrDefault(p => p.HttpStatusCode.ToString() == nameOfParameterToDelete && p.Priority.ToString() == prio);
				if (MessageBox.Show("Are you sure you want to delete output handling status code '" + nameOfParameterToDelete + "'?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.No)
					return;
			}

			// The tree node is looked up before anything is removed, because its ParameterKey is
			// needed to delete the global entry and the node must also leave the tree.
			OutputParameterTreeNode nodeToDelete = root.Nodes.OfType<OutputParameterTreeNode>().First(t => t.OutputParameter == parameterToDelete);

			if (parameterToDelete.HttpStatusCode == -1)
				buttonDefaultOutput.Enabled = true;

			// The selected row is removed last because its index is read from the selection, which
			// must still exist at that point.
			allParameters.Remove(parameterToDelete);
			if (isGlobalParameterOverview)
				project.Outputs.Remove(nodeToDelete.ParameterKey);

			root.Nodes.Remove(nodeToDelete);
			dataGridView1.Rows.RemoveAt(dataGridView1.SelectedRows[0].Index);
		}

		private void dataGridView1_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (dataGridView1.SelectedRows.Count == 0)
				return;

			string name = dataGridView1.SelectedRows[0].Cells[0].Value.ToString();
			// The grid shows -1 as "Default", so the text is mapped back to "-1" before it is
			// compared with HttpStatusCode.ToString().
			if (name == "Default")
				name = "-1";
			string prio = dataGridView1.SelectedRows[0].Cells[3].Value.ToString();
			OutputParameterTreeNode node = root.Nodes.OfType<OutputParameterTreeNode>().FirstOrDefault(tn => tn.OutputParameter.HttpStatusCode.ToString() == name && tn.OutputParameter.Priority.ToString() == prio);
			if (node != null)
			{
				node.EnsureVisible();
				node.TreeView.SelectedNode = node;
			}
		}

		private void buttonNewOutputParameter_Click(object sender, EventArgs e)
		{
			ShowNewOutputDialog(false);
		}

		/// <summary>
		/// Builds a property grid for a fresh OutputParameter and shows it in an edit form; if the
		/// form is accepted, the parameter goes into allParameters, the tree and the grid. In
		/// global mode a second form first asks for the project-wide key, and cancelling that form
		/// discards the parameter.
		/// </summary>
		private void ShowNewOutputDialog(bool isDefaultOutput)
		{
			// Assigned only when the grid displays the Transform property; the Model selector's
			// callback runs later and may find it still null.
			ModelTransformSelectControl transformControl = null;
			OutputParameter newParameter = new OutputParameter();
			newParameter.OutputParameterType = OutputParameterType.None;

			AmazingPropertyGrid grid = new AmazingPropertyGrid()
			{
				CategoryComparer = UISupport.CategorySortOrder,
				Dock = DockStyle.Fill
			};

			Type type = newParameter.GetType();
			SortOrderComparer nameComparer = new SortOrderComparer()
			{
				// set items to their default order
				SortOrder = newParameter.DefaultSortOrder
			};

			SortedReflectingPropertyGridAdapter gridAdapter = new SortedReflectingPropertyGridAdapter(newParameter)
			{
				NameComparer = nameComparer
			};
			// Every public property is hidden first and a fixed set is then shown again, so any
			// other property of OutputParameter stays hidden here unless it is added to that set.
			foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				gridAdapter.IgnoreProperties.Add(p);

			gridAdapter.IgnoreProperties.Remove(type.GetProperty(nameof(OutputParameter.Name)));
			// The default output gets status code -1 below, so its code is not offered for
			// editing.
			if (isDefaultOutput == false)
				gridAdapter.IgnoreProperties.Remove(type.GetProperty(nameof(OutputParameter.HttpStatusCode)));

			gridAdapter.IgnoreProperties.Remove(type.GetProperty(nameof(OutputParameter.OutputParameterType)));
			gridAdapter.IgnoreProperties.Remove(type.GetProperty(nameof(OutputParameter.Description)));
			gridAdapter.IgnoreProperties.Remove(type.GetProperty(nameof(OutputParameter.DisplayName)));
			gridAdapter.IgnoreProperties.Remove(type.GetProperty(nameof(OutputParameter.Priority)));

			newParameter.AdjustAdapterBasedOnParameterType(gridAdapter);

			// A type change resyncs IsArray and rebuilds the visible properties; assigning the
			// adapter again makes the grid redraw them.
			gridAdapter.RegisterForPropertyChangeNotification(nameof(OutputParameter.OutputParameterType), o1 =>
			{
				newParameter.IsArray = newParameter.ParameterType == ParameterType.Array;
				newParameter.AdjustAdapterBasedOnParameterType(gridAdapter);
				gridAdapter.ReloadItems();

				grid.PropertyGridAdapter = gridAdapter;
			});

			gridAdapter.BeforeDisplayProperty += (o, args) =>
			{
				if (args.PropertyInfo.Name == nameof(OutputParameter.Model))
				{
					// Picking a model changes which transforms apply. The list is filtered by that
					// model (or, for an array with an Item, its inner-most model) and by IsArray,
					// and the current choice is reset to none.
					args.Control = ReusableControls.GetModelSelectionControl(project.Models, null, model =>
					{
						newParameter.Model = model;

						if (newParameter.IsArray && newParameter.Item != null)
							transformControl?.Reload(project.ModelTransforms.Where(m => m.SourceModel == newParameter.Item.InnerMostModel && m.IsArray == newParameter.IsArray).ToList());
						else
							transformControl?.Reload(project.ModelTransforms.Where(m => m.SourceModel == newParameter.Model && m.IsArray == newParameter.IsArray).ToList());

						transformControl?.SetToNone();
					},
					true, true, false);
				}
				else if (args.PropertyInfo.Name == nameof(OutputParameter.Transform))
				{
					if (newParameter.IsArray && newParameter.Item != null)
						transformControl = ReusableControls.GetModelTransformationSelectionControl(project.ModelTransforms.Where(m => m.SourceModel == newParameter.Item.InnerMostModel && m.IsArray == newParameter.IsArray).ToList(), newParameter.Transform, transform => { newParameter.Transform = transform; });
					else
						transformControl = ReusableControls.GetModelTransformationSelectionControl(project.ModelTransforms.Where(m => m.SourceModel == newParameter.Model && m.IsArray == newParameter.IsArray).ToList(), newParameter.Transform, transform => { newParameter.Transform = transform; });

					args.Control = transformControl;
				}
				else if (args.PropertyInfo.Name == nameof(OutputParameter.Item))
				{
					// Changing the item rebuilds the visible properties the same way a type change
					// does.
					args.Control = newParameter.GetItemControl(project.Models, () =>
					{
						newParameter.AdjustAdapterBasedOnParameterType(gridAdapter);
						gridAdapter.ReloadItems();

						grid.PropertyGridAdapter = gridAdapter;
					});
				}
			};

			grid.PropertyGridAdapter = gridAdapter;

			if (isDefaultOutput)
			{
				// Set before the form opens so that validation sees the default's name and code
				// -1.
				newParameter.Name = "Default";
				newParameter.HttpStatusCode = -1;
			}

			// In operation mode the existing parameters are passed for comparison; global mode
			// passes null and checks uniqueness on the key in the second form.
			if (UISupport.ShowEditItemForm(newParameter, isGlobalParameterOverview ? null : allParameters, isDefaultOutput ? "New default output" : "New output", grid, OutputParameter.ValidateNew))
			{
				if (isGlobalParameterOverview)
				{
					// The same grid is reused to edit a bare name wrapper.
					GlobalParameterName newName = new GlobalParameterName();
					grid.PropertyGridAdapter = new SortedReflectingPropertyGridAdapter(newName);

					if (UISupport.ShowEditItemForm(newName, project.Outputs.Keys.Select(k => new GlobalParameterName { Name = k }).ToList(), "Give this global output an unique identifier", grid, (name, list) =>
					{
						List<string> failures = new List<string>();
						if (string.IsNullOrWhiteSpace(name.Name))
							failures.Add("Please provide a unique name");
						if (list.Any(l => l.Name == name.Name))
							failures.Add("There is already a global output parameter with that identifier");
						// A model is required when an object output has none, or when the model is
						// Model.Undefined.
						if ((newParameter.OutputParameterType == OutputParameterType.Object && newParameter.Model == null) || newParameter.Model == Model.Undefined)
							failures.Add("Please provide a model");

						return failures;
					}))
					{
						// The key is stored as the parameter's Reference and as the node's
						// ParameterKey; delete later uses the node's key to remove the entry from
						// project.Outputs.
						newParameter.Reference = newName.Name;
						project.Outputs.Add(newName.Name, newParameter);

						OutputParameterTreeNode globalParameterNode = new OutputParameterTreeNode(newParameter);
						globalParameterNode.ParameterKey = newName.Name;
						globalParameterNode.Text = newName.Name + " (" + newParameter + ")";

						allParameters.Add(newParameter);
						root.Nodes.Add(globalParameterNode);
					}
					else
						return;
				}
				else
				{
					allParameters.Add(newParameter);
					root.Nodes.Add(new OutputParameterTreeNode(newParameter));
				}

				string type = newParameter.ParameterType.ToString();
				if (newParameter.OutputParameterType == OutputParameterType.Object)
					type = newParameter.Model?.Name;
				if (newParameter.IsArray)
					type = "Array of " + type;

				if (isDefaultOutput)
					dataGridView1.Rows.Add("Default", newParameter.Name, type, newParameter.Priority.ToString());
				else
					dataGridView1.Rows.Add(newParameter.HttpStatusCode.ToString(), newParameter.Name, type, newParameter.Priority.ToString());

				// Only an operation's overview is limited to one default output.
				if (isDefaultOutput && isGlobalParameterOverview == false)
					buttonDefaultOutput.Enabled = false;
			}
		}

		private void buttonDefaultOutput_Click(object sender, EventArgs e)
		{
			ShowNewOutputDialog(true);
		}

		private void buttonAddGlobal_Click(object sender, EventArgs e)
		{
			// Offers only the global keys whose output is not already in this operation's list.
			string selection = UISupport.ShowSelectItemForm(project.Outputs.Where(pair => !allParameters.Contains(pair.Value)).Select(pair => pair.Key), "Select global output to add");
			if (selection != null)
			{
				OutputParameter parameter = project.Outputs[selection];

				if (allParameters.Any(p => p.Name == parameter.Name))
				{
					MessageBox.Show("Cannot add global parameter. It's name is already used by other parameter in operation.", "Not allowed", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				// This is true only when the chosen global is a default output and the operation
				// already has one.
				if (allParameters.Any(p => p.HttpStatusCode == -1 && parameter.HttpStatusCode == -1))
				{
					MessageBox.Show("Cannot add global parameter. Operation already has a Default output", "Not allowed", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				string method = UISupport.ShowSelectItemForm(new List<string>() { "Add reference to global output", "Add a copy of the global output" }, "How do you wish to add the output?");
				if (method != null)
				{
					// Adding a reference puts the project's own object in the operation, so edits
					// to it show in both places; a copy is cloned and its Reference cleared so
					// that it stands alone.
					if (method.Contains("copy"))
					{
						parameter = parameter.Clone();
						parameter.Reference = string.Empty;
					}

					allParameters.Add(parameter);

					string type = parameter.ParameterType.ToString();
					if (parameter.OutputParameterType == OutputParameterType.Object)
						type = parameter.Model.Name;
					if (parameter.IsArray)
						type = "Array of " + type;

					if (parameter.HttpStatusCode == -1)
						dataGridView1.Rows.Add("Default", parameter.Name, type, parameter.Priority);
					else
						dataGridView1.Rows.Add(parameter.HttpStatusCode.ToString(), parameter.Name, type, parameter.Priority);

					root.Nodes.Add(new OutputParameterTreeNode(parameter));

					if (parameter.HttpStatusCode == -1)
						buttonDefaultOutput.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Disposes the designer's components container along with the control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Docked controls are laid out from the last added to the first. In panelButtons, panel14
		/// (x 716) and buttonDelete (626) take the right edge, while panel10 (0), the NEW OUTPUT
		/// button (3) and the rest stack from the left up to panel4 at 447. Each 3-pixel panel with
		/// 1-pixel padding around a Gainsboro fill draws a 1-pixel separator. On the control itself
		/// panelTop docks first, then the button bar and the black line above it, leaving the grid
		/// from 29 to 375.
		/// </summary>
		private void InitializeComponent()
		{
			DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
			this.buttonDelete = new TextOnlyButton();
			this.dataGridView1 = new DataGridView();
			this.ColumnHttpStatusCode = new DataGridViewTextBoxColumn();
			this.ColumnName = new DataGridViewTextBoxColumn();
			this.LocationColumn = new DataGridViewTextBoxColumn();
			this.ColumnPriority = new DataGridViewTextBoxColumn();
			this.panelButtons = new Panel();
			this.panel12 = new Panel();
			this.panel13 = new Panel();
			this.panel4 = new Panel();
			this.panel5 = new Panel();
			this.buttonAddGlobal = new TextOnlyButton();
			this.panel1 = new Panel();
			this.panel3 = new Panel();
			this.buttonDefaultOutput = new TextOnlyButton();
			this.panel8 = new Panel();
			this.panel9 = new Panel();
			this.buttonOutputParameter = new TextOnlyButton();
			this.panel10 = new Panel();
			this.panel11 = new Panel();
			this.panel14 = new Panel();
			this.panel15 = new Panel();
			this.panel2 = new Panel();
			this.panelTop = new Panel();
			this.label2 = new Label();
			((ISupportInitialize)this.dataGridView1).BeginInit();
			this.panelButtons.SuspendLayout();
			this.panel12.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel8.SuspendLayout();
			this.panel10.SuspendLayout();
			this.panel14.SuspendLayout();
			this.panelTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonDelete
			// 
			this.buttonDelete.ActiveForeColor = Color.Black;
			this.buttonDelete.DisabledForeColor = Color.LightGray;
			this.buttonDelete.Dock = DockStyle.Right;
			this.buttonDelete.DrawLines = false;
			this.buttonDelete.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.buttonDelete.ForeColor = Color.Gray;
			this.buttonDelete.HoverForeColor = Color.FromArgb(0, 192, 192);
			this.buttonDelete.Location = new Point(626, 0);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.SelectedTab = false;
			this.buttonDelete.Size = new Size(90, 23);
			this.buttonDelete.TabIndex = 3;
			this.buttonDelete.Text = "DELETE";
			this.buttonDelete.Click += new EventHandler(this.buttonDelete_Click);
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = Color.WhiteSmoke;
			this.dataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridView1.BackgroundColor = Color.White;
			this.dataGridView1.BorderStyle = BorderStyle.None;
			this.dataGridView1.CellBorderStyle = DataGridViewCellBorderStyle.SingleVertical;
			this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] { this.ColumnHttpStatusCode, this.ColumnName, this.LocationColumn, this.ColumnPriority });
			this.dataGridView1.Dock = DockStyle.Fill;
			this.dataGridView1.Location = new Point(0, 29);
			this.dataGridView1.MultiSelect = false;
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.ReadOnly = true;
			this.dataGridView1.RowHeadersVisible = false;
			this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView1.Size = new Size(719, 346);
			this.dataGridView1.TabIndex = 4;
			this.dataGridView1.MouseDoubleClick += new MouseEventHandler(this.dataGridView1_MouseDoubleClick);
			// 
			// ColumnHttpStatusCode
			// 
			this.ColumnHttpStatusCode.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.ColumnHttpStatusCode.HeaderText = "HTTP status code";
			this.ColumnHttpStatusCode.Name = "ColumnHttpStatusCode";
			this.ColumnHttpStatusCode.ReadOnly = true;
			// 
			// ColumnName
			// 
			this.ColumnName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.ColumnName.HeaderText = "Name";
			this.ColumnName.Name = "ColumnName";
			this.ColumnName.ReadOnly = true;
			// 
			// LocationColumn
			// 
			this.LocationColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.LocationColumn.HeaderText = "Output type";
			this.LocationColumn.Name = "LocationColumn";
			this.LocationColumn.ReadOnly = true;
			// 
			// ColumnPriority
			// 
			this.ColumnPriority.HeaderText = "Priority";
			this.ColumnPriority.Name = "ColumnPriority";
			this.ColumnPriority.ReadOnly = true;
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.panel12);
			this.panelButtons.Controls.Add(this.panel4);
			this.panelButtons.Controls.Add(this.buttonAddGlobal);
			this.panelButtons.Controls.Add(this.panel1);
			this.panelButtons.Controls.Add(this.buttonDefaultOutput);
			this.panelButtons.Controls.Add(this.panel8);
			this.panelButtons.Controls.Add(this.buttonOutputParameter);
			this.panelButtons.Controls.Add(this.panel10);
			this.panelButtons.Controls.Add(this.buttonDelete);
			this.panelButtons.Controls.Add(this.panel14);
			this.panelButtons.Dock = DockStyle.Bottom;
			this.panelButtons.Location = new Point(0, 376);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new Size(719, 23);
			this.panelButtons.TabIndex = 5;
			// 
			// panel12
			// 
			this.panel12.Controls.Add(this.panel13);
			this.panel12.Dock = DockStyle.Right;
			this.panel12.Location = new Point(623, 0);
			this.panel12.Name = "panel12";
			this.panel12.Padding = new Padding(1);
			this.panel12.Size = new Size(3, 23);
			this.panel12.TabIndex = 12;
			// 
			// panel13
			// 
			this.panel13.BackColor = Color.Gainsboro;
			this.panel13.Dock = DockStyle.Fill;
			this.panel13.Location = new Point(1, 1);
			this.panel13.Name = "panel13";
			this.panel13.Size = new Size(1, 21);
			this.panel13.TabIndex = 8;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.panel5);
			this.panel4.Dock = DockStyle.Left;
			this.panel4.Location = new Point(447, 0);
			this.panel4.Name = "panel4";
			this.panel4.Padding = new Padding(1);
			this.panel4.Size = new Size(3, 23);
			this.panel4.TabIndex = 17;
			// 
			// panel5
			// 
			this.panel5.BackColor = Color.Gainsboro;
			this.panel5.Dock = DockStyle.Fill;
			this.panel5.Location = new Point(1, 1);
			this.panel5.Name = "panel5";
			this.panel5.Size = new Size(1, 21);
			this.panel5.TabIndex = 8;
			// 
			// buttonAddGlobal
			// 
			this.buttonAddGlobal.ActiveForeColor = Color.FromArgb(0, 0, 64);
			this.buttonAddGlobal.DisabledForeColor = Color.LightGray;
			this.buttonAddGlobal.Dock = DockStyle.Left;
			this.buttonAddGlobal.DrawLines = false;
			this.buttonAddGlobal.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.buttonAddGlobal.ForeColor = Color.Gray;
			this.buttonAddGlobal.HoverForeColor = Color.FromArgb(0, 192, 192);
			this.buttonAddGlobal.Location = new Point(301, 0);
			this.buttonAddGlobal.Name = "buttonAddGlobal";
			this.buttonAddGlobal.SelectedTab = false;
			this.buttonAddGlobal.Size = new Size(146, 23);
			this.buttonAddGlobal.TabIndex = 16;
			this.buttonAddGlobal.Text = "ADD GLOBAL";
			this.buttonAddGlobal.Click += new EventHandler(this.buttonAddGlobal_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.panel3);
			this.panel1.Dock = DockStyle.Left;
			this.panel1.Location = new Point(298, 0);
			this.panel1.Name = "panel1";
			this.panel1.Padding = new Padding(1);
			this.panel1.Size = new Size(3, 23);
			this.panel1.TabIndex = 15;
			// 
			// panel3
			// 
			this.panel3.BackColor = Color.Gainsboro;
			this.panel3.Dock = DockStyle.Fill;
			this.panel3.Location = new Point(1, 1);
			this.panel3.Name = "panel3";
			this.panel3.Size = new Size(1, 21);
			this.panel3.TabIndex = 8;
			// 
			// buttonDefaultOutput
			// 
			this.buttonDefaultOutput.ActiveForeColor = Color.FromArgb(0, 0, 64);
			this.buttonDefaultOutput.DisabledForeColor = Color.LightGray;
			this.buttonDefaultOutput.Dock = DockStyle.Left;
			this.buttonDefaultOutput.DrawLines = false;
			this.buttonDefaultOutput.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.buttonDefaultOutput.ForeColor = Color.Gray;
			this.buttonDefaultOutput.HoverForeColor = Color.FromArgb(0, 192, 192);
			this.buttonDefaultOutput.Location = new Point(152, 0);
			this.buttonDefaultOutput.Name = "buttonDefaultOutput";
			this.buttonDefaultOutput.SelectedTab = false;
			this.buttonDefaultOutput.Size = new Size(146, 23);
			this.buttonDefaultOutput.TabIndex = 14;
			this.buttonDefaultOutput.Text = "NEW DEFAULT OUTPUT";
			this.buttonDefaultOutput.Click += new EventHandler(this.buttonDefaultOutput_Click);
			// 
			// panel8
			// 
			this.panel8.Controls.Add(this.panel9);
			this.panel8.Dock = DockStyle.Left;
			this.panel8.Location = new Point(149, 0);
			this.panel8.Name = "panel8";
			this.panel8.Padding = new Padding(1);
			this.panel8.Size = new Size(3, 23);
			this.panel8.TabIndex = 11;
			// 
			// panel9
			// 
			this.panel9.BackColor = Color.Gainsboro;
			this.panel9.Dock = DockStyle.Fill;
			this.panel9.Location = new Point(1, 1);
			this.panel9.Name = "panel9";
			this.panel9.Size = new Size(1, 21);
			this.panel9.TabIndex = 8;
			// 
			// buttonOutputParameter
			// 
			this.buttonOutputParameter.ActiveForeColor = Color.FromArgb(0, 0, 64);
			this.buttonOutputParameter.DisabledForeColor = Color.LightGray;
			this.buttonOutputParameter.Dock = DockStyle.Left;
			this.buttonOutputParameter.DrawLines = false;
			this.buttonOutputParameter.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.buttonOutputParameter.ForeColor = Color.Gray;
			this.buttonOutputParameter.HoverForeColor = Color.FromArgb(0, 192, 192);
			this.buttonOutputParameter.Location = new Point(3, 0);
			this.buttonOutputParameter.Name = "buttonOutputParameter";
			this.buttonOutputParameter.SelectedTab = false;
			this.buttonOutputParameter.Size = new Size(146, 23);
			this.buttonOutputParameter.TabIndex = 6;
			this.buttonOutputParameter.Text = "NEW OUTPUT";
			this.buttonOutputParameter.Click += new EventHandler(this.buttonNewOutputParameter_Click);
			// 
			// panel10
			// 
			this.panel10.Controls.Add(this.panel11);
			this.panel10.Dock = DockStyle.Left;
			this.panel10.Location = new Point(0, 0);
			this.panel10.Name = "panel10";
			this.panel10.Padding = new Padding(1);
			this.panel10.Size = new Size(3, 23);
			this.panel10.TabIndex = 11;
			// 
			// panel11
			// 
			this.panel11.BackColor = Color.Gainsboro;
			this.panel11.Dock = DockStyle.Fill;
			this.panel11.Location = new Point(1, 1);
			this.panel11.Name = "panel11";
			this.panel11.Size = new Size(1, 21);
			this.panel11.TabIndex = 8;
			// 
			// panel14
			// 
			this.panel14.Controls.Add(this.panel15);
			this.panel14.Dock = DockStyle.Right;
			this.panel14.Location = new Point(716, 0);
			this.panel14.Name = "panel14";
			this.panel14.Padding = new Padding(1);
			this.panel14.Size = new Size(3, 23);
			this.panel14.TabIndex = 13;
			// 
			// panel15
			// 
			this.panel15.BackColor = Color.Gainsboro;
			this.panel15.Dock = DockStyle.Fill;
			this.panel15.Location = new Point(1, 1);
			this.panel15.Name = "panel15";
			this.panel15.Size = new Size(1, 21);
			this.panel15.TabIndex = 8;
			// 
			// panel2
			// 
			this.panel2.BackColor = Color.Black;
			this.panel2.Dock = DockStyle.Bottom;
			this.panel2.Location = new Point(0, 375);
			this.panel2.Name = "panel2";
			this.panel2.Size = new Size(719, 1);
			this.panel2.TabIndex = 6;
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.label2);
			this.panelTop.Dock = DockStyle.Top;
			this.panelTop.Location = new Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new Size(719, 29);
			this.panelTop.TabIndex = 7;
			// 
			// label2
			// 
			this.label2.Dock = DockStyle.Fill;
			this.label2.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.label2.Location = new Point(0, 0);
			this.label2.Name = "label2";
			this.label2.Size = new Size(719, 29);
			this.label2.TabIndex = 1;
			this.label2.Text = "Output overview";
			this.label2.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// OutputParametersOverview
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.White;
			this.BorderStyle = BorderStyle.FixedSingle;
			this.Controls.Add(this.dataGridView1);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panelButtons);
			this.Controls.Add(this.panelTop);
			this.Font = new Font("Segoe UI", 8.25F);
			this.Name = "OutputParametersOverview";
			this.Size = new Size(719, 399);
			((ISupportInitialize)this.dataGridView1).EndInit();
			this.panelButtons.ResumeLayout(false);
			this.panel12.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel8.ResumeLayout(false);
			this.panel10.ResumeLayout(false);
			this.panel14.ResumeLayout(false);
			this.panelTop.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Holds a single Name so that the edit form and property grid can edit a global output's
		/// key and compare it against the existing keys.
		/// </summary>
		internal class GlobalParameterName
		{
			public string Name { get; set; }
		}
	}
}
