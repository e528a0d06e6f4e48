/*
 * A Windows Forms editor for a connector project. The constructor loads or creates the shared
 * static ConnectorProject.CurrentProject and fills the tree view from it. Selecting a tree node
 * dispatches on the node's type: some handlers bind the node's object to the property grid, and
 * others put an overview control in the non-grid panel and show that panel instead. Grid handlers
 * register change callbacks so that edits made in the grid update the tree node's text. Every
 * selection is also recorded on back and forward stacks for navigation.
 */
using ElbeRix.Controls;
using ElbeRix.Controls.Filterable;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Connector.Rest.Generator;
using ElbeRix.Flow.Connector.Rest.OData;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
using ElbeRix.Flow.Connector.Rest.RestClient;
using ElbeRix.Framework.Diagnostic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
	public partial class DefineOperations : Form
	{
		/// <summary>
		/// Reset to null on every selection and set again only when an OperationTreeNode is chosen,
		/// so it never refers to an operation whose node is no longer selected.
		/// </summary>
		private Operation selectedOperation;
		private readonly IApiConnectorServiceFactory serviceFactory;
		private readonly string instanceName;
		private readonly string connectorTypeName;
		private readonly IOperationProgressInfo operationProgressInfo;
		/// <summary>
		/// Starts as the serialized project string the form was opened with; it is empty when the
		/// form starts from a new project or from a swagger file.
		/// </summary>
		private string lastBuiltProject;
		private TreeNode cutNode;
		private TreeNode copyNode;
		private IContainer components;
		private ToolStripMenuItem addMultipleParametersToolStripMenuItem;
		private AmazingPropertyGrid amazingPropertyGrid1;
		private ToolStripMenuItem applyAuthorizationToAllChildrenToolStripMenuItem;
		private ToolStripMenuItem authorizationToolStripMenuItem;
		private ToolStripMenuItem backToolStripMenuItem;
		private Button buttonBuild;
		private Button buttonCancel;
		private ToolStripMenuItem byNameAscendingToolStripMenuItem;
		private ToolStripMenuItem byNameDescendingToolStripMenuItem;
		private ToolStripMenuItem categoriesToolStripMenuItem;
		private ToolStripMenuItem cleanupModelsToolStripMenuItem;
		private ToolStripMenuItem cloneModelToolStripMenuItem;
		private ToolStripMenuItem cloneOperationToolStripMenuItem;
		private ContextMenuStrip contextMenuStripTree;
		private ToolStripMenuItem convertToEmbeddedModelToolStripMenuItem;
		private ToolStripMenuItem convertToIndependentModelToolStripMenuItem;
		private ToolStripMenuItem copyToolStripMenuItem;
		private ToolStripMenuItem copyToolStripMenuItem1;
		private ToolStripMenuItem createFixedConnectorToolStripMenuItem;
		private ToolStripMenuItem cutToolStripMenuItem;
		private ToolStripMenuItem cutToolStripMenuItem1;
		private ToolStripMenuItem editToolStripMenuItem;
		private ToolStripMenuItem embeddModelsToolStripMenuItem;
		private ToolStripMenuItem exitToolStripMenuItem;
		private ToolStripMenuItem exportToolStripMenuItem;
		private ToolStripMenuItem fileToolStripMenuItem;
		private ToolStripMenuItem forwardToolStripMenuItem;
		private ToolStripMenuItem importFromCSVToolStripMenuItem;
		private ToolStripMenuItem importSwaggerToolStripMenuItem;
		private ToolStripMenuItem importToolStripMenuItem;
		private Label labelDescription;
		private MenuStrip menuStrip1;
		private ToolStripMenuItem modelParserToolStripMenuItem;
		private ToolStripMenuItem moveDownToolStripMenuItem;
		private ToolStripMenuItem moveUpToolStripMenuItem;
		private ToolStripMenuItem newContainerToolStripMenuItem;
		private ToolStripMenuItem newOperationToolStripMenuItem;
		private ToolStripMenuItem newToolStripMenuItem;
		private Panel panel1;
		private Panel panel4;
		private Panel panel6;
		private Panel panelDescription;
		private Panel panelGrid;
		private Panel panelLeft;
		private Panel panelNotGrid;
		private ToolStripMenuItem pasteToolStripMenuItem;
		private ToolStripMenuItem pasteToolStripMenuItem1;
		private ToolStripMenuItem removeAllAuthorizationOnAllChildrenToolStripMenuItem;
		private ToolStripMenuItem removeAllParametersToolStripMenuItem;
		private ToolStripMenuItem sortMenuItem;
		private SplitContainer splitContainer1;
		private ToolStripMenuItem testOperationToolStripMenuItem;
		private ToolStripMenuItem toolsToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem1;
		private ToolStripMenuItem toolStripMenuItemCategorized;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStripSeparator toolStripSeparator5;
		private ToolStripSeparator toolStripSeparator6;
		private ToolStripSeparator toolStripSeparatorNewContainerOrOperation;
		private ToolStripSeparator toolStripSeparatorParams;
		private ToolTip toolTip1;
		private TreeView treeViewConnectorOverview;
		private ToolStripSeparator toolStripSeparator7;
		private ToolStripMenuItem operationDesignerToolStripMenuItem;

		/// <summary>
		/// Every node that becomes selected is pushed here, so the top of the stack is always the
		/// current node; selecting A and then B leaves B above A.
		/// </summary>
		private Stack<TreeNode> backTreeNodes = new Stack<TreeNode>();
		private Stack<TreeNode> forwardTreeNodes = new Stack<TreeNode>();
		/// <summary>
		/// While this is true, any new selection empties the forward stack, so code that reselects
		/// a node during back/forward navigation can set it to false to keep the forward history.
		/// </summary>
		private bool clearForwardNodes = true;

		/// <summary>
		/// currentProject is a Base64-encoded project; null or empty starts a new, blank project.
		/// </summary>
		public DefineOperations(IApiConnectorServiceFactory serviceFactory, string instanceName, string connectorTypeName, IOperationProgressInfo operationProgressInfo, string currentProject)
		{
			// Must run first, because the following lines read and change designer-created
			// controls such as the grid, tree and menu items.
			InitializeComponent();

			this.serviceFactory = serviceFactory;
			this.instanceName = instanceName;
			this.connectorTypeName = connectorTypeName;
			this.operationProgressInfo = operationProgressInfo;

			// The static project has to be assigned before the tree is populated and before any
			// node is selected, because every setup method reads ConnectorProject.CurrentProject.
			if(string.IsNullOrEmpty(currentProject))
				ConnectorProject.CurrentProject = new ConnectorProject();
			else
				ConnectorProject.CurrentProject = ConnectorProject.FromBase64String(currentProject, serviceFactory, operationProgressInfo);
			amazingPropertyGrid1.CategoryComparer = UISupport.CategorySortOrder;
			// Keeping the input string gives the form a starting point to compare the edited
			// project against.
			lastBuiltProject = currentProject;

			UISupport.SetupTreeView(treeViewConnectorOverview);
			backToolStripMenuItem.Image = Icons.Backward_16x;
			forwardToolStripMenuItem.Image = Icons.Forward_16x;
			UISupport.PopulateTreeViewWithProject(treeViewConnectorOverview, ConnectorProject.CurrentProject, true);
			// Assigned after population, so any progress reporting that UISupport does while it
			// populates the tree still uses whatever value was set earlier.
			UISupport.OperationProgressInfo = operationProgressInfo;

			// The fixed-connector menu item stays visible only when the Windows user name equals
			// one fixed value; for every other user it is hidden.
			if (Environment.UserName != "jdoe")
			{
				createFixedConnectorToolStripMenuItem.Visible = false;
			}
		}

		/// <summary>
		/// Chains to the main constructor with an empty string, which gives a blank project, and
		/// then imports the swagger file into it.
		/// </summary>
		public DefineOperations(IApiConnectorServiceFactory serviceFactory, string instanceName, string connectorTypeName, IOperationProgressInfo operationProgressInfo, FileInfo swagger)
			: this(serviceFactory, instanceName, connectorTypeName, operationProgressInfo, "")
		{
			ImportSwaggerFromFile(swagger.FullName);
		}



		/// <summary>
		/// Returns the shared static project, the same instance that every property-grid setup in
		/// this form receives.
		/// </summary>
		public ConnectorProject GetCurrentProject()
		{
			return ConnectorProject.CurrentProject;
		}

		public bool ConnectorGeneratedOK { get; private set; }
		public Version TargetVersion { get; set; }


		/// <summary>
		/// Runs on each tree selection change and keeps the navigation stacks, context menu and
		/// right-hand panels in step with the newly selected node.
		/// </summary>
		private void treeViewConnectorOverview_AfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeNode node = treeViewConnectorOverview.SelectedNode;


			// A cleared selection returns early, before anything is pushed, so a null node never
			// lands on the back stack.
			if (node == null)
			{ return; }

			backTreeNodes.Push(node);
			if (clearForwardNodes)
				forwardTreeNodes.Clear();

			UpdateNavigationButtons();
			AdjustTreeContextMenu();

			// Shows the grid by default, because grid-only handlers never set visibility
			// themselves; the overview handlers hide it again.
			if (panelGrid.Visible == false)
			{
				panelGrid.Visible = true;
				panelNotGrid.Visible = false;
			}

			selectedOperation = null;
			// Cases are tested from top to bottom, so a node whose type matches more than one
			// pattern goes to the first matching case, and reordering them can change which view
			// appears.
			switch (node)
			{
				case ConnectorTreeNode connectorTreeNode:
					SetupAdapterForSelectedConnector(connectorTreeNode);
					break;
				case OperationTreeNode operationTreeNode:
					selectedOperation = operationTreeNode.Operation;
					SetupAdapterForSelectedOperation(operationTreeNode);
					break;
				case ContainerTreeNode networkNode:
					SetupAdapterForSelectedContainer(networkNode);
					break;
				case ModelTreeNodeRoot modelTreeNodeRoot:
					SetupAdapterForSelectedModelRoot(modelTreeNodeRoot);
					break;
				case ModelTransformTreeNodeRoot modelTransformTreeNodeRoot:
					SetupAdapterForSelectedModelTransformRoot(modelTransformTreeNodeRoot);
					break;
				case ModelTransformTreeNode modelTransformTreeNode:
					SetupAdapterForSelectedModelTransform(modelTransformTreeNode);
					break;
				case ModelTreeNode modelTreeNode:
					SetupAdapterForSelectedModel(modelTreeNode);
					break;
				case ModelParameterTreeNode modelParameterTreeNode:
					SetupAdapterForSelectedModelParameter(modelParameterTreeNode);
					break;
				case OperationSecurityTreeNode operationSecurityTreeNode:
					SetupAdapterForSelectedSecurityOperation(operationSecurityTreeNode);
					break;
				case OperationSecurityTreeNodeRoot tableCollectionTreeNode:
					SetupAdapterForSelectedSecurityRoot(tableCollectionTreeNode);
					break;
				case ParameterTreeNodeRoot tableCollectionTreeNode:
					SetupAdapterForParameterRoot(tableCollectionTreeNode);
					break;
				case ParameterTreeNode parameterTreeNode:
					SetupAdapterForSelectedParameter(parameterTreeNode);
					break;
				case GlobalParameterTreeNodeRoot globalParameterTreeNodeRoot:
					SetupAdapterForGlobalParameterRoot(globalParameterTreeNodeRoot);
					break;
				case EnumModelTreeNodeRoot enumModelTreeNodeRoot:
					SetupAdapterForEnumModelTreeNodeRoot(enumModelTreeNodeRoot);
					break;
				case EnumModelTreeNode enumModelTreeNode:
					SetupAdapterForEnumModelTreeNode(enumModelTreeNode);
					break;
				case OutputParameterTreeNodeRoot outputParameterTreeNodeRoot:
					SetupAdapterForOutputTreeNodeRoot(outputParameterTreeNodeRoot);
					break;
				case OutputParameterTreeNode outputParameterTreeNode:
					SetupAdapterForOutputTreeNode(outputParameterTreeNode);
					break;
				case GlobalOutputTreeNodeRoot globalOutputParameterTreeNodeRoot:
					SetupAdapterForGlobalOutputTreeNode(globalOutputParameterTreeNodeRoot);
					break;
				case CategoryTreeNode categoryTreeNode:
					// Climbs past any nested category nodes to the first ancestor that is not a
					// category. For Models > CatA > CatB with CatB selected, p ends at the
					// ModelTreeNodeRoot and the models overview is shown. Any other ancestor, null
					// included, selects the transform overview.
					TreeNode p = categoryTreeNode.Parent;
					while (p is CategoryTreeNode)
					{
						p = p.Parent;
					}

					if (p is ModelTreeNodeRoot)
					{
						SetupAdapterForSelectedModelCategoryNode(categoryTreeNode);
					}
					else
					{
						SetupAdapterForSelectedModelTransformCategoryNode(categoryTreeNode);
					}

					break;
				// Unhandled node types hide both panels, so the right side stays empty.
				default:
					panelGrid.Visible = false;
					panelNotGrid.Visible = false;
					break;
			}
		}

		/// <summary>
		/// Each overview handler builds a new control every time it runs, clears whatever the panel
		/// held, and swaps the grid panel out for the overview panel.
		/// </summary>
		private void SetupAdapterForGlobalOutputTreeNode(GlobalOutputTreeNodeRoot globalOutputTreeNode)
		{
			OutputParametersOverview outputParametersOverview = new OutputParametersOverview(globalOutputTreeNode)
			{
				Dock = DockStyle.Fill
			};

			panelNotGrid.Controls.Clear();
			panelNotGrid.Controls.Add(outputParametersOverview);
			panelGrid.Visible = false;
			panelNotGrid.Visible = true;
		}

		private void SetupAdapterForOutputTreeNodeRoot(OutputParameterTreeNodeRoot outputTreeNodeRoot)
		{
			OutputParametersOverview outputParametersOverview = new OutputParametersOverview(outputTreeNodeRoot)
			{
				Dock = DockStyle.Fill
			};

			panelNotGrid.Controls.Clear();
			panelNotGrid.Controls.Add(outputParametersOverview);
			panelGrid.Visible = false;
			panelNotGrid.Visible = true;
		}

		private void SetupAdapterForOutputTreeNode(OutputParameterTreeNode outputTreeNode)
		{
			outputTreeNode.OutputParameter.SetupForPropertyGrid(amazingPropertyGrid1, ConnectorProject.CurrentProject, null, outputTreeNode);
			// Callbacks are registered only when the grid's adapter is a
			// SortedReflectingPropertyGridAdapter; with any other adapter the tree text does not
			// follow edits made in the grid.
			var adapter = amazingPropertyGrid1.PropertyGridAdapter as SortedReflectingPropertyGridAdapter;
			// Both Name and DisplayName edits call RefreshText, which leaves it to the node to
			// decide which value to display.
			adapter?.RegisterForPropertyChangeNotification("Name", (o) =>
			{
				outputTreeNode.RefreshText();
			});
			adapter?.RegisterForPropertyChangeNotification("DisplayName", (o) =>
			{
				outputTreeNode.RefreshText();
			});
		}

		private void SetupAdapterForEnumModelTreeNodeRoot(EnumModelTreeNodeRoot enumModelTreeNodeRoot)
		{
			EnumModelsOverview globalParametersOverview = new EnumModelsOverview(enumModelTreeNodeRoot)
			{
				Dock = DockStyle.Fill
			};

			panelNotGrid.Controls.Clear();
			panelNotGrid.Controls.Add(globalParametersOverview);
			panelGrid.Visible = false;
			panelNotGrid.Visible = true;
		}

		/// <summary>
		/// Only sets up the grid; no rename callback is registered, so the tree text is not
		/// refreshed from this form.
		/// </summary>
		private void SetupAdapterForEnumModelTreeNode(EnumModelTreeNode enumModelTreeNode)
		{
			enumModelTreeNode.Model.SetupForPropertyGrid(amazingPropertyGrid1, ConnectorProject.CurrentProject, enumModelTreeNode);
		}

		private void SetupAdapterForSelectedModelParameter(ModelParameterTreeNode modelItemTreeNode)
		{
			modelItemTreeNode.ModelParameter.SetupForPropertyGrid(amazingPropertyGrid1, ConnectorProject.CurrentProject, modelItemTreeNode);
		}

		private void SetupAdapterForSelectedModel(ModelTreeNode modelTreeNode)
		{
			modelTreeNode.Model.SetupForPropertyGrid(amazingPropertyGrid1, ConnectorProject.CurrentProject, modelTreeNode);
		}

		private void SetupAdapterForSelectedModelRoot(ModelTreeNodeRoot modelTreeNodeRoot)
		{
			ModelsOverview modelsOverview = new ModelsOverview(modelTreeNodeRoot)
			{
				Dock = DockStyle.Fill
			};

			panelNotGrid.Controls.Clear();
			panelNotGrid.Controls.Add(modelsOverview);
			panelGrid.Visible = false;
			panelNotGrid.Visible = true;
		}

		private void SetupAdapterForSelectedModelTransformRoot(ModelTransformTreeNodeRoot modelTransformTreeNodeRoot)
		{
			ModelsTransformOverview modelsOverview = new ModelsTransformOverview(modelTransformTreeNodeRoot)
			{
				Dock = DockStyle.Fill
			};

			panelNotGrid.Controls.Clear();
			panelNotGrid.Controls.Add(modelsOverview);
			panelGrid.Visible = false;
			panelNotGrid.Visible = true;
		}

		private void SetupAdapterForSelectedModelTransform(ModelTransformTreeNode modelTransformTreeNode)
		{
			// GetCurrentProject returns the same static project that the other handlers read
			// directly.
			modelTransformTreeNode.Transform.SetupForPropertyGrid(amazingPropertyGrid1, GetCurrentProject(), modelTransformTreeNode);
			var adapter = amazingPropertyGrid1.PropertyGridAdapter as SortedReflectingPropertyGridAdapter;
			adapter?.RegisterForPropertyChangeNotification("Name", (o) =>
			{
				// The node text becomes the new Name value as soon as it changes in the grid.
				modelTransformTreeNode.Text = o.ToString();
			});
		}

		private void SetupAdapterForGlobalParameterRoot(GlobalParameterTreeNodeRoot globalParameterTreeNode)
		{
			ParametersOverview globalParametersOverview = new ParametersOverview(globalParameterTreeNode)
			{
				Dock = DockStyle.Fill
			};

			panelNotGrid.Controls.Clear();
			panelNotGrid.Controls.Add(globalParametersOverview);
			panelGrid.Visible = false;
			panelNotGrid.Visible = true;
		}

		private void SetupAdapterForParameterRoot(ParameterTreeNodeRoot parameterTreeNodeRoot)
		{
			ParametersOverview parametersOverview = new ParametersOverview(parameterTreeNodeRoot)
			{
				Dock = DockStyle.Fill
			};

			panelNotGrid.Controls.Clear();
			panelNotGrid.Controls.Add(parametersOverview);
			panelGrid.Visible = false;
			panelNotGrid.Visible = true;
		}

		/// <summary>
		/// Walks up from the parameter to the nearest ParameterTreeNodeRoot to find the operation
		/// that owns it. If there is no such ancestor, op stays null and the grid is set up without
		/// an operation.
		/// </summary>
		private void SetupAdapterForSelectedParameter(ParameterTreeNode parameterTreeNode)
		{
			Operation op = null;
			TreeNode p = parameterTreeNode.Parent;
			while (p != null && !(p is ParameterTreeNodeRoot))
			{
				p = p.Parent;
			}
			if (p is ParameterTreeNodeRoot root)
			{
				op = root.Operation;
			}

			parameterTreeNode.Parameter.SetupForPropertyGrid(amazingPropertyGrid1, GetCurrentProject(), op, parameterTreeNode);
			var adapter = amazingPropertyGrid1.PropertyGridAdapter as SortedReflectingPropertyGridAdapter;
			// A Name edit changes the node text only while DisplayName is blank, so a display name
			// takes precedence over the name in the tree.
			adapter?.RegisterForPropertyChangeNotification("Name", (o) =>
			{
				if (string.IsNullOrWhiteSpace(parameterTreeNode.Parameter.DisplayName))
				{
					parameterTreeNode.Text = o.ToString();
				}
			});
			// A DisplayName edit always overwrites the node text with the new value.
			adapter?.RegisterForPropertyChangeNotification("DisplayName", (o) =>
			{
				parameterTreeNode.Text = o.ToString();
			});
		}

		private void SetupAdapterForSelectedSecurityRoot(OperationSecurityTreeNodeRoot opSecurityTreeNodeRoot)
		{
			SecurityOverview tableCollectionOverview = new SecurityOverview(opSecurityTreeNodeRoot)
			{
				Dock = DockStyle.Fill
			};

			panelNotGrid.Controls.Clear();
			panelNotGrid.Controls.Add(tableCollectionOverview);
			panelGrid.Visible = false;
			panelNotGrid.Visible = true;
		}

		/// <summary>
		/// Reuses the models overview that the model root uses, but built from the category node
		/// instead of the root.
		/// </summary>
		private void SetupAdapterForSelectedModelCategoryNode(CategoryTreeNode categoryTreeNode)
		{
			ModelsOverview modelsOverview = new ModelsOverview(categoryTreeNode)
			{
				Dock = DockStyle.Fill
			};

			panelNotGrid.Controls.Clear();
			panelNotGrid.Controls.Add(modelsOverview);
			panelGrid.Visible = false;
			panelNotGrid.Visible = true;
		}

		/// <summary>
		/// Used for a category whose first non-category ancestor is not the model root.
		/// </summary>
		private void SetupAdapterForSelectedModelTransformCategoryNode(CategoryTreeNode categoryTreeNode)
		{
			ModelsTransformOverview modelsTransformOverview = new ModelsTransformOverview(categoryTreeNode)
			{
				Dock = DockStyle.Fill
			};

			panelNotGrid.Controls.Clear();
			panelNotGrid.Controls.Add(modelsTransformOverview);
			panelGrid.Visible = false;
			panelNotGrid.Visible = true;
		}

		/// <summary>
		/// Shows the DescriptionAttribute text of the property selected in the grid; a property
		/// without that attribute clears the label to an empty string.
		/// </summary>
		private void Adapter_SelectedPropertyChanged(object sender, IReflectingPropertyGridItem e)
		{
			labelDescription.Text = e.PropertyInfo.GetCustomAttribute<DescriptionAttribute>()?.Description ?? string.Empty;
		}
	}
}
