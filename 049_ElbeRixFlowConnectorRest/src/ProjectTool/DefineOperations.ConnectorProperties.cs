/*
 * Shows and edits connector-level properties of the DefineOperations form by swapping in custom
 * row controls, chosen by property name, for the reflecting property grid. The four header
 * properties go to SetupEdit…HeadersControl helpers, each given a callback that asks whether to
 * push the headers down to children and, if so, whether to overwrite their values. Operations and
 * Containers get ADD/DELETE rows that keep the tree nodes and the project lists in step.
 * XmlOptions and ErrorHandlingSettings get an EDIT button that opens a nested property grid.
 * Counts and deletions read the static ConnectorProject.CurrentProject, while adding and editing
 * go through node.ConnectorProject.
 */
namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
	using Aga.Controls.Tree;
	using NJsonSchema;
	using NodeModel;
	using ElbeRix.Controls;
	using ElbeRix.Controls.AmazingGrids.CustomCellEditors;
	using ElbeRix.Controls.FileDialogControl;
	using ElbeRix.Controls.MetroStyle.Controls;
	using ElbeRix.Controls.PropertyGrid;
	using ElbeRix.Flow.ApiConnector;
	using ElbeRix.Flow.Connector.Rest.Configuration;
	using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
	using NSwag;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net.Http;
	using System.Web.UI;
	using System.Windows.Forms;
	using System.Xml;
	using System.Xml.Linq;
	using WindowState = System.Windows.Forms.FormWindowState;
	using Newtonsoft.Json.Linq;
	using OpenFileDialog = ElbeRix.Controls.FileDialogControl.OpenFileDialog;
	using SaveFileDialog = ElbeRix.Controls.FileDialogControl.SaveFileDialog;

	public partial class DefineOperations : Form
	{
		/// <summary>
		/// Handles the grid's BeforeDisplayProperty event for a connector node and switches on the
		/// reflected property name. A matched case builds a control and assigns it to the event
		/// args' Control. A property name with no case leaves the event args untouched.
		/// </summary>
		void OnTreeView1BeforeDisplayProperty(object sender1, ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs beforeDisplayPropertyEventArgs, ConnectorTreeNode node)
		{
			switch(beforeDisplayPropertyEventArgs.PropertyInfo.Name)
			{
				case "GeneralHeaders":
					// The lambda is handed to SetupEditGeneralHeadersControl, which decides when
					// it runs. It asks Yes/No/Cancel. Cancel only shows a warning. Yes and No both
					// propagate from the project's Children, with the project itself as the
					// source, and differ only in the overwrite flag.
					SetupEditGeneralHeadersControl(beforeDisplayPropertyEventArgs,
						() =>
						{
							var result = MessageBox.Show(this,
								"Newly added headers will be set on children of this connector. Do you also want to overwrite values of any headers in children? (any values set in children will be overwritten)?",
								"Cascade updates?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
							// With Cancel the headers stay on the connector and nothing is copied
							// to children.
							if(result == DialogResult.Cancel)
							{
								MessageBox.Show(this,
									"General headers has been added on connector level, but not populated to children, so they will have no effect.",
									"Children not updated", MessageBoxButtons.OK, MessageBoxIcon.Warning);
							}
							else
							{
								// Yes gives true, so existing child values are overwritten. No
								// gives false.
								var overWriteChildren = result == DialogResult.Yes;
								PropogateGeneralHeaders(ConnectorProject.CurrentProject.Children, ConnectorProject.CurrentProject, overWriteChildren);
							}
						},
						node);
					break;

				// Same Yes/No/Cancel cascade as the general headers, but it goes to
				// PropogateRequestHeaders.
				case "RequestHeaders":
					SetupEditRequestHeadersControl(beforeDisplayPropertyEventArgs,
						() =>
						{
							var result = MessageBox.Show(this,
								"Newly added request headers will be set on children of this connector. Do you also want to overwrite values of any headers in children? (any values set in children will be overwritten)?",
								"Cascade updates?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
							if (result == DialogResult.Cancel)
							{
								MessageBox.Show(this,
									"Request headers has been added on connector level, but not populated to children, so they will have no effect.",
									"Children not updated", MessageBoxButtons.OK, MessageBoxIcon.Warning);
							}
							else
							{
								var overWriteChildren = result == DialogResult.Yes;
								PropogateRequestHeaders(ConnectorProject.CurrentProject.Children, ConnectorProject.CurrentProject, overWriteChildren);
							}
						}, node);
					break;

				// Same cascade pattern, with propagation through PropogateEntityHeaders.
				case "EntityHeaders":
					SetupEditEntityHeadersControl(beforeDisplayPropertyEventArgs,
						() =>
						{
							var result = MessageBox.Show(this,
								"Newly added entity headers will be set on children of this connector. Do you also want to overwrite values of any headers in children? (any values set in children will be overwritten)?",
								"Cascade updates?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
							if (result == DialogResult.Cancel)
							{
								MessageBox.Show(this,
									"Request headers has been added on connector level, but not populated to children, so they will have no effect.",
									"Children not updated", MessageBoxButtons.OK, MessageBoxIcon.Warning);
							}
							else
							{
								var overWriteChildren = result == DialogResult.Yes;
								PropogateEntityHeaders(ConnectorProject.CurrentProject.Children, ConnectorProject.CurrentProject, overWriteChildren);
							}
						}, node);
					break;

				// Same cascade pattern, with propagation through PropogateResponseHeaders.
				case "ResponseHeaders":
					SetupEditResponseHeadersControl(beforeDisplayPropertyEventArgs,
						() =>
						{
							var result = MessageBox.Show(this,
								"Newly added response headers will be set on children of this connector. Do you also want to overwrite values of any headers in children? (any values set in children will be overwritten)?",
								"Cascade updates?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
							if (result == DialogResult.Cancel)
							{
								MessageBox.Show(this,
									"Request headers has been added on connector level, but not populated to children, so they will have no effect.",
									"Children not updated", MessageBoxButtons.OK, MessageBoxIcon.Warning);
							}
							else
							{
								var overWriteChildren = result == DialogResult.Yes;
								PropogateResponseHeaders(ConnectorProject.CurrentProject.Children, ConnectorProject.CurrentProject, overWriteChildren);
							}
						}, node);
					break;

				case "Operations":
					{
						// Builds one row holding a count label, an ADD button and a DELETE button.
						// The label is created against the add button.
						var operationsRow = ReusableControls.GetRowPanel();
						var addButton = ReusableControls.GetEditButton();
						var deleteButton = ReusableControls.GetEditButton();
						var leftLabel = ReusableControls.GetLeftLabel(addButton);
						// Only counts above one add the "s". For example, 0 gives "0 operation
						// specified", 1 gives "1 operation specified" and 3 gives "3 operations
						// specified".
						leftLabel.Text = $"{ConnectorProject.CurrentProject.Operations.Count} operation{(ConnectorProject.CurrentProject.Operations.Count > 1 ? "s" : "")} specified";
						addButton.Text = "ADD";
						addButton.Click += (o, eventArgs) =>
						{
							// Adding goes through AddNewOperation with this node and its project.
							AddNewOperation(node, node.ConnectorProject);
						};
						operationsRow.Controls.Add(leftLabel);
						operationsRow.Controls.Add(addButton);

						deleteButton.Text = "DELETE";
						// DELETE is enabled only while at least one operation exists.
						deleteButton.Enabled = ConnectorProject.CurrentProject.Operations.Any();
						deleteButton.Click += (object o, EventArgs eventArgs) =>
						{
							// The user picks from a snapshot array of the operations. A null
							// result means nothing was chosen, and nothing is removed.
							var removedItem = UISupport.ShowSelectItemForm(ConnectorProject.CurrentProject.Operations.ToArray(),
								"Select which operation to delete");
							if(removedItem == null)
							{
								return;
							}

							// Expects an OperationTreeNode child whose Operation is the chosen
							// item; First throws if there is none. The tree node and the list
							// entry are both removed so the tree and the project stay consistent.
							var treeNode = node.Nodes.OfType<OperationTreeNode>().First(treeNode => treeNode.Operation == removedItem);
							node.Nodes.Remove(treeNode);

							ConnectorProject.CurrentProject.Operations.Remove(removedItem);

							// Refreshes the button and label after removal. Deleting the last
							// operation disables DELETE and shows "0 operation specified".
							deleteButton.Enabled = ConnectorProject.CurrentProject.Operations.Any();
							leftLabel.Text = $"{ConnectorProject.CurrentProject.Operations.Count} operation{(ConnectorProject.CurrentProject.Operations.Count > 1 ? "s" : "")} specified";
						};
						operationsRow.Controls.Add(deleteButton);
						beforeDisplayPropertyEventArgs.Control = operationsRow;
					}
					break;

				case "Containers":
					{
						// Mirrors the Operations row for containers, with the same pluralisation
						// rule and the same enable rule.
						var containersRow = ReusableControls.GetRowPanel();
						var addButton = ReusableControls.GetEditButton();
						var deleteButton = ReusableControls.GetEditButton();
						var leftLabel = ReusableControls.GetLeftLabel(addButton);
						leftLabel.Text = $"{ConnectorProject.CurrentProject.Containers.Count} container{(ConnectorProject.CurrentProject.Containers.Count > 1 ? "s" : "")} in connector";
						addButton.Text = "ADD";
						addButton.Click += (o, eventArgs) =>
						{
							// Passes the project's Containers list as the collection the new
							// container is added to.
							AddNewContainer(node, node.ConnectorProject, node.ConnectorProject.Containers);
						};
						containersRow.Controls.Add(leftLabel);
						containersRow.Controls.Add(addButton);

						deleteButton.Text = "DELETE";
						deleteButton.Enabled = ConnectorProject.CurrentProject.Containers.Any();
						deleteButton.Click += (object o, EventArgs eventArgs) =>
						{
							var removedItem = UISupport.ShowSelectItemForm(ConnectorProject.CurrentProject.Containers.ToArray(),
								"Select which container to delete");
							if (removedItem == null)
							{
								return;
							}

							// Expects a ContainerTreeNode child for the chosen container; First
							// throws if it is missing.
							var treeNode = node.Nodes.OfType<ContainerTreeNode>().First(treeNode => treeNode.Container == removedItem);
							node.Nodes.Remove(treeNode);

							ConnectorProject.CurrentProject.Containers.Remove(removedItem);

							deleteButton.Enabled = ConnectorProject.CurrentProject.Containers.Any();
							leftLabel.Text = $"{ConnectorProject.CurrentProject.Containers.Count} container{(ConnectorProject.CurrentProject.Containers.Count > 1 ? "s" : "")} in connector";
						};
						containersRow.Controls.Add(deleteButton);
						beforeDisplayPropertyEventArgs.Control = containersRow;
					}
					break;

				case "XmlOptions":
					{
						// A row with only a label and an EDIT button. The label text is never set
						// here.
						var containersRow = ReusableControls.GetRowPanel();
						var editButton = ReusableControls.GetEditButton();
						var leftLabel = ReusableControls.GetLeftLabel(editButton);

						editButton.Text = "EDIT";
						editButton.Click += (o, eventArgs) =>
						{
							// Opens a nested property grid bound directly to
							// node.ConnectorProject.XmlOptions. The validation callback always
							// returns an empty list, so it reports no errors.
							var apg = new AmazingPropertyGrid();
							apg.PropertyGridAdapter = new ReflectingPropertyGridAdapter(node.ConnectorProject.XmlOptions);
							UISupport.ShowEditItemForm(node.ConnectorProject.XmlOptions,
								null,
								"Xml serialization options",
								apg,
								(options, list) =>
								{
									var validations = new List<string>();
									return validations;
								});
						};
						containersRow.Controls.Add(leftLabel);
						containersRow.Controls.Add(editButton);

						beforeDisplayPropertyEventArgs.Control = containersRow;
					}
					break;

				case "ErrorHandlingSettings":
					{
						var containersRow = ReusableControls.GetRowPanel();
						var editButton = ReusableControls.GetEditButton();
						var leftLabel = ReusableControls.GetLeftLabel(editButton);

						editButton.Text = "EDIT";
						editButton.Click += (o, eventArgs) =>
						{
							// Creates the settings on first edit, with ThrowExceptions set to
							// true, so the grid always has an object to bind to.
							if (node.ConnectorProject.ErrorHandlingSettings == null)
							{
								node.ConnectorProject.ErrorHandlingSettings = new ErrorHandlingSettings()
								{
									ThrowExceptions = true
								};
							}

							var apg = new AmazingPropertyGrid();
							var errorAdapter = new ReflectingPropertyGridAdapter(node.ConnectorProject.ErrorHandlingSettings);
							// Adds the ExtensionData property to the adapter's ignore list each
							// time the adapter raises BeforeDisplayProperty, which keeps it out of
							// the editor.
							errorAdapter.BeforeDisplayProperty += (sender, args) =>
							{
								errorAdapter.IgnoreProperties.Add(typeof(ErrorHandlingSettings).GetProperty("ExtensionData"));
							};

							apg.PropertyGridAdapter =  errorAdapter;
							UISupport.ShowEditItemForm(node.ConnectorProject.ErrorHandlingSettings,
								null,
								"Error handling options",
								apg,
								(options, list) =>
								{
									var validations = new List<string>();
									return validations;
								});
						};
						containersRow.Controls.Add(leftLabel);
						containersRow.Controls.Add(editButton);
						// Assigning Control makes this row replace the grid's display for the
						// property.
						beforeDisplayPropertyEventArgs.Control = containersRow;
					}
					break;
			}
		}
	}
}
