/*
 * Handles actions on the connector overview tree. It turns an embedded model parameter into a
 * standalone model or points it at an equal existing one, clones operations into name order, and
 * moves model members up or down. It keeps back/forward history of selected nodes, driven by mouse
 * side buttons, keys and menu items, and shows drag-over feedback when models or transforms move
 * between categories. Navigation shares the backTreeNodes and forwardTreeNodes stacks. It sets
 * clearForwardNodes to false only while it changes the selection itself. Several actions rebuild
 * child nodes and then find the new node again by its underlying object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using Aga.Controls.Tree;

using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Connector.Rest.ProjectTool.Attributes;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
using ElbeRix.Flow.Connector.Rest.Tester.Client;
using ElbeRix.Flow.Connector.Rest.Tester.Control;
using ElbeRix.Framework;
using ElbeRix.Framework.Base;
using ElbeRix.Framework.Constants;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.DirectProcessing;
using ElbeRix.Framework.Formula;
using ElbeRix.Framework.Formula.Parsing;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Json.Common.Serialization;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
	public partial class DefineOperations : Form
	{
		/// <summary>
		/// Converts the selected embedded model parameter into a reference to a model, after asking
		/// the user to confirm each candidate refactoring in turn.
		/// </summary>
		private void convertToIndependentModelToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var node = treeViewConnectorOverview.SelectedNode;
			// Only a model parameter of type EmbeddedObject qualifies. Any other selection skips
			// straight to refreshing the context menu.
			if (node is ModelParameterTreeNode modelParameterTreeNode && modelParameterTreeNode.ModelParameter.ModelParameterType == ModelParameterType.EmbeddedObject) 
			{
				var mp = modelParameterTreeNode.ModelParameter;
				// The name comes from the parameter name and the names of the project's existing
				// models.
				var model = new Model
				{
					Name = Model.GetNextAnonymousModelName(GetCurrentProject().Models.Select(m => m.Name), mp.Name)
				};
				// The new model is built before any confirmation so StructureEquals can compare
				// it. The parameter keeps its own members until an action actually runs.
				model.Members.AddRange(mp.Members);

				var refactorings = new List<Refactoring>();
				// Deferred until the user confirms. It empties the parameter, links it to the new
				// model, and adds a tree node for the model under the models root.
				var doIt = new Action(() =>
				{
					mp.ModelParameterType = ModelParameterType.Object;
					mp.Members.Clear();
					mp.Model = model;
					GetCurrentProject().Models.Add(model);

					// First() throws if the tree has no top-level ModelTreeNodeRoot.
					var modelsNode = treeViewConnectorOverview.Nodes.OfType<ModelTreeNodeRoot>().First();

					modelsNode.Nodes.Add(new ModelTreeNode(model, false, true));
					ArrangeNodeChildren(modelsNode, false);

					modelParameterTreeNode.UpdateImage();
					modelParameterTreeNode.UpdateChildNodes();
					modelParameterTreeNode.TreeView.SelectedNode = modelParameterTreeNode;
				});

				// The new model is not yet in the project list, so this lookup can only find a
				// different, structurally equal model.
				var identicalModel = GetCurrentProject().Models.FirstOrDefault(m => m.StructureEquals(model, false));

				// The lambdas capture this flag. Once the reuse action runs, the independent-model
				// refactoring reports itself as not applicable.
				var replacedWithExistingIdenticalModel = false;
				if (identicalModel != null)
				{
					var doReplace = new Action(() =>
					{
						mp.ModelParameterType = ModelParameterType.Object;
						mp.Members.Clear();
						mp.Model = identicalModel;

						modelParameterTreeNode.UpdateImage();
						modelParameterTreeNode.UpdateChildNodes();
						replacedWithExistingIdenticalModel = true;
					});

					// Added before the independent-model option, so the user is asked about
					// reusing the existing model first.
					refactorings.Add(new Refactoring
					{
						Description = "There is a model, '" + identicalModel.Name +
						              "' that is logically equal to the independent model that would replace the embedded version. Replace embedded with reference to '" +
						              identicalModel.Name + "' instead of creating a new model?",
						Action = doReplace,
						BreakingChange = TargetVersion != null
					});
				}

				// Only offered when the reuse action did not run, through IsApplicable.
				refactorings.Add(new Refactoring
				{
					Description = "Replace embedded model with an independent model. The new model will in that case be named '" + model.Name + "'?",
					Action = doIt,
					BreakingChange = TargetVersion != null,
					IsApplicable = () => !replacedWithExistingIdenticalModel
				});

				var anyRefactoringsDone = false;
				// Refactorings are shown in list order. Returning from the delegate skips only the
				// current refactoring.
				refactorings.ForEach(delegate(Refactoring refactoring)
				{
					var query = refactoring.Description;

					if (refactoring.IsApplicable != null)
					{
						if (!refactoring.IsApplicable())
						{
							return;
						}
					}

					if (refactoring.BreakingChange)
					{
						query += "\r\n\r\nNote that by doing this you will break any existing machine step that uses an operation which uses this model. The operation has to be reselected in the machine step.";
					}
					// The default button is No, so pressing Enter declines the change.
					if (MessageBox.Show(query, "Confirm action", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) ==
					    DialogResult.Yes)
					{
						refactoring.Action();
						anyRefactoringsDone = true;
					}
				});

				// The property grid is rebuilt and the node collapsed only when at least one
				// action ran.
				if (anyRefactoringsDone)
				{
					SetupAdapterForSelectedModelParameter(modelParameterTreeNode);
					modelParameterTreeNode.Collapse();
				}
			}

			AdjustTreeContextMenu();
		}

		/// <summary>
		/// Clones the selected operation and lets the user edit it. If the user confirms, it is
		/// added to the same container and inserted among its sibling nodes by name.
		/// </summary>
		private void cloneOperationToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (treeViewConnectorOverview.SelectedNode is OperationTreeNode selectedOperationTreeNode)
			{
				// The clone's id is the original id with "_Clone" appended.
				var operation = selectedOperationTreeNode.Operation.Clone(selectedOperationTreeNode.Operation.Id + "_Clone");

				var propertyGrid1 = new AmazingPropertyGrid { CategoryComparer = UISupport.CategorySortOrder };
				var operationsPropertyGridAdapter = GetAdapterForOperation(operation);

				// ignore properties that have special treatment in the ui
				var operationType = typeof(Operation);
				operationsPropertyGridAdapter.IgnoreProperties.Add(operationType.GetProperty("ContentType"));
				operationsPropertyGridAdapter.IgnoreProperties.Add(operationType.GetProperty("GeneralHeaders"));
				operationsPropertyGridAdapter.IgnoreProperties.Add(operationType.GetProperty("RequestHeaders"));
				operationsPropertyGridAdapter.IgnoreProperties.Add(operationType.GetProperty("EntityHeaders"));
				operationsPropertyGridAdapter.IgnoreProperties.Add(operationType.GetProperty("ResponseHeaders"));
				operationsPropertyGridAdapter.IgnoreProperties.Add(operationType.GetProperty("ContentEncodingCodepage"));
				operationsPropertyGridAdapter.IgnoreProperties.Add(operationType.GetProperty("Output"));
				propertyGrid1.PropertyGridAdapter = operationsPropertyGridAdapter;

				// Falls back to the current project when the operation has no container of its
				// own.
				IContainer container = ConnectorProject.CurrentProject;
				if (selectedOperationTreeNode.Operation.Container != null)
				{
					container = selectedOperationTreeNode.Operation.Container;
				}

				// Nothing is added unless the edit form returns true.
				if (UISupport.ShowEditItemForm(operation, container.Operations, "New operation", propertyGrid1, null, true))
				{
					operation.EnsureIdIsValid();
					container.Operations.Add(operation);
					var newOperationNode = new OperationTreeNode(operation, true);

					// Sibling operation nodes are assumed to sit after all ContainerTreeNode
					// siblings. The insert index is therefore the position among operations plus
					// the number of those container nodes.
					var existingOperationTreeNodes = selectedOperationTreeNode.Parent.Nodes.OfType<OperationTreeNode>().ToList();
					var existingCategoryTreeNodes = selectedOperationTreeNode.Parent.Nodes.OfType<ContainerTreeNode>().Count();
					// With no sibling operations, the node goes to index 0.
					if (!existingOperationTreeNodes.Any())
					{
						selectedOperationTreeNode.Parent.Nodes.Insert(0, newOperationNode);
					}
					else
					{
						var inserted = false;
						for (var i = 0; i < existingOperationTreeNodes.Count(); i++)
						{
							// The new node goes before the first operation whose text sorts after
							// it by ordinal comparison. For example, with two container nodes and
							// operations "A" and "C", "B" is inserted at 1 + 2 = 3.
							if (string.Compare(newOperationNode.Text, existingOperationTreeNodes[i].Text, StringComparison.Ordinal) == -1)
							{
								selectedOperationTreeNode.Parent.Nodes.Insert(i + existingCategoryTreeNodes, newOperationNode);
								
								inserted = true;
								break;
							}
						}

						// A name that sorts after every existing operation is appended at the end.
						if (!inserted)
						{
							selectedOperationTreeNode.Parent.Nodes.Add(newOperationNode);
						}
					}
					
					newOperationNode.EnsureVisible();
					newOperationNode.TreeView.SelectedNode = newOperationNode;
				}
			}
		}

		/// <summary>
		/// Opens the category editor as a modal dialog, then rebuilds the whole tree so category
		/// changes show.
		/// </summary>
		private void categoriesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var ec = new EditCategories(ConnectorProject.CurrentProject);
			ec.ShowDialog();
			UISupport.PopulateTreeViewWithProject(treeViewConnectorOverview, ConnectorProject.CurrentProject,true);
		}

		/// <summary>
		/// Applies the Categorized menu state to whichever root is selected, models or transforms,
		/// and rebuilds its children.
		/// </summary>
		private void toolStripMenuItemCategorized_CheckedChanged(object sender, EventArgs e)
		{
			if (treeViewConnectorOverview.SelectedNode is ModelTreeNodeRoot node)
			{
				node.ShowCategories = toolStripMenuItemCategorized.Checked;
				node.RefreshChildren(true);
			}

			if (treeViewConnectorOverview.SelectedNode is ModelTransformTreeNodeRoot transformNode)
			{
				transformNode.ShowCategories = toolStripMenuItemCategorized.Checked;
				transformNode.RefreshChildren();
			}
		}

		/// <summary>
		/// Catches mouse side buttons through WM_PARENTNOTIFY. The low word 0x020B of WParam is
		/// WM_XBUTTONDOWN, and the high word 1 or 2 selects XBUTTON1 or XBUTTON2.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			const int wmParentNotify = 0x0210;
			const int controlXButton1 = 0x0001020B;
			const int controlXButton2 = 0x0002020B;

			if (m.Msg == wmParentNotify)
			{
				//Mouse b4
				if ((int)m.WParam == controlXButton1 && backTreeNodes.Count > 1)
				{
					NavigateBack();
				}

				// Mouse b5
				if ((int)m.WParam == controlXButton2 && forwardTreeNodes.Count > 0)
				{
					NavigateForward();
				}
			}

			// Always passed on, so normal message handling continues.
			base.WndProc(ref m);
		}

		/// <summary>
		/// The top of the back stack is the current node, so it moves onto the forward stack. The
		/// entry below it is then popped and selected. For example, back [A, B, C] with C on top
		/// sends C to forward, selects B, and leaves [A].
		/// </summary>
		private void NavigateBack()
		{
			if (backTreeNodes.Count > 1)
			{
				forwardTreeNodes.Push(backTreeNodes.Pop());
				clearForwardNodes = false;
				// clearForwardNodes is false only while this selection change runs, then set back
				// to true.
				treeViewConnectorOverview.SelectedNode = backTreeNodes.Pop();
				clearForwardNodes = true;

				UpdateNavigationButtons();
			}
		}
		/// <summary>
		/// Selects the most recent forward node, with clearForwardNodes lowered during the
		/// selection just as in NavigateBack.
		/// </summary>
		private void NavigateForward()
		{
			if (forwardTreeNodes.Count > 0)
			{
				clearForwardNodes = false;
				treeViewConnectorOverview.SelectedNode = forwardTreeNodes.Pop();
				clearForwardNodes = true;

				UpdateNavigationButtons();
			}
		}

		/// <summary>
		/// Back is enabled only with more than one entry, matching the guard in NavigateBack.
		/// </summary>
		private void UpdateNavigationButtons()
		{
			backToolStripMenuItem.Enabled = backTreeNodes.Count > 1;
			forwardToolStripMenuItem.Enabled = forwardTreeNodes.Any();
		}

		private void backToolStripMenuItem_Click(object sender, EventArgs e)
		{
			NavigateBack();
		}

		private void forwardToolStripMenuItem_Click(object sender, EventArgs e)
		{
			NavigateForward();
		}

		/// <summary>
		/// Ctrl+Shift+minus is tested first because the Ctrl+minus test would also match it.
		/// </summary>
		private void DefineOperations_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.Control && e.Shift && e.KeyCode == Keys.OemMinus) // Ctrl + shift+ '-'
			{
				NavigateForward();
				e.SuppressKeyPress = true;
			}
			else if (e.Control && e.KeyCode == Keys.OemMinus) // Ctrl + '-'
			{
				NavigateBack();
				e.SuppressKeyPress = true;
			}
		}

		/// <summary>
		/// Moves the selected model parameter one place up within its parent model or parent
		/// parameter. The list is changed first, then the tree is rebuilt.
		/// </summary>
		private void moveUpToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var node = treeViewConnectorOverview.SelectedNode;
			if (node is ModelParameterTreeNode modelParameterTreeNode)
			{
				SuspendLayout();

				if (modelParameterTreeNode.Parent is ModelTreeNode parentModelTreeNode)
				{
					var index = parentModelTreeNode.Model.Members.IndexOf(modelParameterTreeNode.ModelParameter);

					parentModelTreeNode.Model.Members.Remove(modelParameterTreeNode.ModelParameter);
					// Clamped at 0, so the first member stays first.
					var newIndex = Math.Max(0, index - 1);
					parentModelTreeNode.Model.Members.Insert(newIndex, modelParameterTreeNode.ModelParameter);

					// Reload rebuilds the child nodes and the old node object is replaced, so the
					// new node is found by its ModelParameter reference.
					parentModelTreeNode.Reload();

					var newMp = parentModelTreeNode.Nodes.OfType<ModelParameterTreeNode>().FirstOrDefault(m => m.ModelParameter == modelParameterTreeNode.ModelParameter);
					if (newMp != null)
					{
						treeViewConnectorOverview.SelectedNode = newMp;
					}
				}
				else
				{
					if (modelParameterTreeNode.Parent is ModelParameterTreeNode parentParamTreeNode)
					{
						var index = parentParamTreeNode.ModelParameter.Members.IndexOf(modelParameterTreeNode.ModelParameter);

						parentParamTreeNode.ModelParameter.Members.Remove(modelParameterTreeNode.ModelParameter);
						var newIndex = Math.Max(0, index - 1);
						parentParamTreeNode.ModelParameter.Members.Insert(newIndex, modelParameterTreeNode.ModelParameter);

						parentParamTreeNode.UpdateChildNodes();

						var newMp = parentParamTreeNode.Nodes.OfType<ModelParameterTreeNode>().FirstOrDefault(m => m.ModelParameter == modelParameterTreeNode.ModelParameter);
						if (newMp != null)
						{
							treeViewConnectorOverview.SelectedNode = newMp;
						}
					}
				}

				ResumeLayout();
			}
		}

		/// <summary>
		/// Moves the selected model parameter one place down, mirroring the move-up handler.
		/// </summary>
		private void moveDownToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var node = treeViewConnectorOverview.SelectedNode;
			if (node is ModelParameterTreeNode modelParameterTreeNode)
			{
				SuspendLayout();

				if (modelParameterTreeNode.Parent is ModelTreeNode parentModelTreeNode)
				{
					var index = parentModelTreeNode.Model.Members.IndexOf(modelParameterTreeNode.ModelParameter);

					parentModelTreeNode.Model.Members.Remove(modelParameterTreeNode.ModelParameter);
					// After Remove the list is one shorter. For example, with 3 members and index
					// 2 (last), Count becomes 2 and newIndex 3 exceeds it, so the member is
					// appended and stays last. With index 1, newIndex 2 equals Count and Insert
					// puts it at the end.
					var newIndex = index + 1;
					if (newIndex > parentModelTreeNode.Model.Members.Count)
					{
						parentModelTreeNode.Model.Members.Add(modelParameterTreeNode.ModelParameter); // tricky, but move to end
					}
					else
					{
						parentModelTreeNode.Model.Members.Insert(newIndex, modelParameterTreeNode.ModelParameter);
					}

					parentModelTreeNode.Reload();

					var newMp = parentModelTreeNode.Nodes.OfType<ModelParameterTreeNode>().FirstOrDefault(m => m.ModelParameter == modelParameterTreeNode.ModelParameter);
					if (newMp != null)
					{
						treeViewConnectorOverview.SelectedNode = newMp;
					}
				}
				else
				{
					if (modelParameterTreeNode.Parent is ModelParameterTreeNode parentParamTreeNode)
					{
						var index = parentParamTreeNode.ModelParameter.Members.IndexOf(modelParameterTreeNode.ModelParameter);

						parentParamTreeNode.ModelParameter.Members.Remove(modelParameterTreeNode.ModelParameter);
						var newIndex = index + 1;
						if (newIndex > parentParamTreeNode.ModelParameter.Members.Count)
						{
							parentParamTreeNode.ModelParameter.Members.Add(modelParameterTreeNode.ModelParameter); // tricky, but move to end
						}
						else
						{
							parentParamTreeNode.ModelParameter.Members.Insert(newIndex, modelParameterTreeNode.ModelParameter);
						}

						parentParamTreeNode.UpdateChildNodes();

						var newMp = parentParamTreeNode.Nodes.OfType<ModelParameterTreeNode>().FirstOrDefault(m => m.ModelParameter == modelParameterTreeNode.ModelParameter);
						if (newMp != null)
						{
							treeViewConnectorOverview.SelectedNode = newMp;
						}
					}
				}

				ResumeLayout();
			}
		}

		/// <summary>
		/// Shift+Up and Shift+Down reuse the move handlers only when a model parameter is selected
		/// and the checked menu item is enabled. Handled is set only when a move is triggered.
		/// </summary>
		private void DefineOperations_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Shift)
			{
				if (e.KeyCode == Keys.Up)
				{
					// move up
					if (treeViewConnectorOverview.SelectedNode is ModelParameterTreeNode _ && moveUpToolStripMenuItem.Enabled)
					{
						moveUpToolStripMenuItem_Click(this, EventArgs.Empty);
						e.Handled = true;
					}
				}
				else if (e.KeyCode == Keys.Down)
				{
					if (treeViewConnectorOverview.SelectedNode is ModelParameterTreeNode _ && moveUpToolStripMenuItem.Enabled)
					{
						moveDownToolStripMenuItem_Click(this, EventArgs.Empty);
						e.Handled = true;
					}
				}
			}
		}

		/// <summary>
		/// A right click selects the node under the cursor so context menu actions apply to it.
		/// GetNodeAt returns null over empty space, which clears the selection.
		/// </summary>
		private void treeViewConnectorOverview_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				treeViewConnectorOverview.SelectedNode = treeViewConnectorOverview.GetNodeAt(e.X, e.Y);
			}
		}

		/// <summary>
		/// Opens the operation designer as a modal dialog, then rebuilds the tree to reflect any
		/// edits.
		/// </summary>
		private void testOperationToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (treeViewConnectorOverview.SelectedNode is OperationTreeNode selectedOperationTreeNode)
			{
				var operationDesigner = new OperationDesigner(GetCurrentProject(), selectedOperationTreeNode, operationProgressInfo);
				operationDesigner.ShowDialog(this);

				UISupport.PopulateTreeViewWithProject(treeViewConnectorOverview, ConnectorProject.CurrentProject, true);
			}
		}

		/// <summary>
		/// Only model and transform nodes can start a drag, always as a Move.
		/// </summary>
		private void treeViewConnectorOverview_ItemDrag(object sender, ItemDragEventArgs e)
		{
			if(e.Item is ModelTreeNode)
				DoDragDrop(e.Item, DragDropEffects.Move);
		    if(e.Item is ModelTransformTreeNode)
		        DoDragDrop(e.Item, DragDropEffects.Move);
        }

		/// <summary>
		/// Sets the drop effect and shows a tooltip for dragging a model or transform onto a
		/// category, a node inside a category, or its own root.
		/// </summary>
		private void treeViewConnectorOverview_DragOver(object sender, DragEventArgs e)
		{
			// Drag coordinates are in screen space and are converted to tree client coordinates
			// first.
			var point = treeViewConnectorOverview.PointToClient(new Point(e.X, e.Y));
			var dropNode = treeViewConnectorOverview.GetNodeAt(point);

			var modelTreeNode = (ModelTreeNode)e.Data.GetData(typeof(ModelTreeNode));
		    // Models may only be dropped somewhere below the models root, found by comparing full
		    // paths.
		    if (modelTreeNode != null && dropNode != null && dropNode.FullPath.Contains(treeViewConnectorOverview.Nodes.OfType<ModelTreeNodeRoot>().First().FullPath))
		    {
		        if (dropNode is CategoryTreeNode || (dropNode?.Parent is CategoryTreeNode) || dropNode is ModelTreeNodeRoot)
		        {
		            // Dropping into the category the node already belongs to is refused.
		            if (modelTreeNode.Parent == dropNode || (dropNode.Parent is CategoryTreeNode && dropNode.Parent == modelTreeNode.Parent))
		            {
		                e.Effect = DragDropEffects.None;
		                return;
		            }

		            if (dropNode is ModelTreeNodeRoot)
		            {
		                toolTip1.Show("Move to " + dropNode.Text + " removing category '" + modelTreeNode.Parent?.Text + "' from " + modelTreeNode.Text,
		                    treeViewConnectorOverview, point.X+50, point.Y, 2000);
		            }
		            else
		            {
		                var newCategory = (dropNode as CategoryTreeNode)?.Text ?? (dropNode?.Parent as CategoryTreeNode)?.Text ?? "";
				        // A KeyState of 9 means the left mouse button (1) plus Ctrl (8). Only the
				        // tooltip text changes to "Copy", and the effect stays Move.
				        if (e.KeyState == 9)
				        {
					        
				            toolTip1.Show("Copy to " + newCategory, treeViewConnectorOverview, point.X + 55,
				                point.Y, 2000);
				        }
				        else
				        {
					        toolTip1.Show("Move to " + newCategory, treeViewConnectorOverview, point.X + 55,
						        point.Y, 2000);
				        }
		            }

		            e.Effect = DragDropEffects.Move;
		            return;
		        }
		    }
		    else
		    {
		        // Only reached when the model condition fails. A model drag over an invalid target
		        // inside the models root falls through to the None at the end instead.
		        var transformTreeNode = (ModelTransformTreeNode)e.Data.GetData(typeof(ModelTransformTreeNode));
		        if (transformTreeNode != null && dropNode != null && dropNode.FullPath.Contains(treeViewConnectorOverview.Nodes.OfType<ModelTransformTreeNodeRoot>().First().FullPath))
		        {
		            if (dropNode is CategoryTreeNode || (dropNode?.Parent is CategoryTreeNode) || dropNode is ModelTransformTreeNodeRoot)
		            {
		                if (transformTreeNode.Parent == dropNode || (dropNode.Parent is CategoryTreeNode && dropNode.Parent == transformTreeNode.Parent))
		                {
		                    e.Effect = DragDropEffects.None;
		                    return;
		                }

		                if (dropNode is ModelTransformTreeNodeRoot)
		                {
		                    toolTip1.Show("Move to " + dropNode.Text + " removing category '" + transformTreeNode.Parent?.Text + "' from " + transformTreeNode.Text,
		                        treeViewConnectorOverview, point.X + 50, point.Y, 2000);
		                }
		                else
		                {
		                    var newCategory = (dropNode as CategoryTreeNode)?.Text ?? (dropNode?.Parent as CategoryTreeNode)?.Text ?? "";
		                    if (e.KeyState == 9)
		                    {
		                        toolTip1.Show("Copy to " + newCategory, treeViewConnectorOverview, point.X + 55,
		                            point.Y, 2000);
		                    }
		                    else
		                    {
		                        toolTip1.Show("Move to " + newCategory, treeViewConnectorOverview, point.X + 55,
		                            point.Y, 2000);
		                    }
		                }

		                e.Effect = DragDropEffects.Move;
		                return;
		            }
		        }
		    }

		    // Every target not accepted above refuses the drop.
		    e.Effect = DragDropEffects.None;
		}
	}
}
