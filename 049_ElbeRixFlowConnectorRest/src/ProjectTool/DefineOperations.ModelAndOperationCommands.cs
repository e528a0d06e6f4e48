/*
 * Context-menu handlers of the DefineOperations form that change the connector project's models,
 * containers and operations and keep the tree view in step with them. Most handlers start from the
 * selected tree node, change ConnectorProject.CurrentProject, and then patch or rebuild the
 * matching tree nodes. The model handlers first collect Refactoring objects and then offer each
 * one in list order with its own Yes/No prompt, so a later refactoring can use IsApplicable to see
 * whether an earlier one ran. New containers and operations are edited in a property-grid dialog,
 * added to their parent's list, inserted into the tree by name, and given the parent's header
 * settings.
 */
using Aga.Controls.Tree;

using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
using NSwag;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    public partial class DefineOperations : Form
    {
        /// <summary>
        /// Removes every non-path parameter of the operation behind the selected parameter root
        /// node, from both the operation's input and the tree, then refreshes the views that depend
        /// on the selection.
        /// </summary>
        private void removeAllParametersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ParameterTreeNodeRoot parameterTypeTreeNode = treeViewConnectorOverview.SelectedNode as ParameterTreeNodeRoot;
            if (parameterTypeTreeNode == null)
            {
                return;
            }

            // Button2 (No) is the default, so pressing Enter cancels the removal.
            if (
                MessageBox.Show(
                    "Are you sure you want to remove all parameters (except path parameters) on '" + treeViewConnectorOverview.SelectedNode.Parent.Text + "'?",
                    "Confirm",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2)
                == DialogResult.No)
            {
                return;
            }

            // The tree loop below uses the same filter, so the parameter list and the child nodes
            // stay in agreement.
            parameterTypeTreeNode.Operation.Input.AllParameters.RemoveAll(p => !(p is PathParameter));

            // The i-- after RemoveAt keeps the loop on the node that moved into slot i: with
            // children [a, b], removing a at i=0 sets i to -1, the loop raises it to 0, and b is
            // checked next. Children that are not ParameterTreeNode are left in place.
            for (int i = 0; i < parameterTypeTreeNode.Nodes.Count; i++)
            {

                ParameterTreeNode treeNode = parameterTypeTreeNode.Nodes[i] as ParameterTreeNode;
                if (treeNode != null && !(treeNode.Parameter is PathParameter))
                {
                    parameterTypeTreeNode.Nodes.RemoveAt(i--);
                }
            }
            // Calling the AfterSelect handler directly repeats the selection logic for the same
            // node, so the panels that show it reflect the removed parameters.
            treeViewConnectorOverview_AfterSelect(treeViewConnectorOverview, new TreeViewEventArgs(treeViewConnectorOverview.SelectedNode, TreeViewAction.ByMouse)); ;
        }

        /// <summary>
        /// The connector is built from the dialog's Config only when the dialog returns OK.
        /// </summary>
        private void createFixedConnectorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var form = new CreateFixedConnector {Icon = Icon};
            if (form.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                BuildFixedConnector(form.Config);
            }
        }

        private void importFromCSVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var form = new ImportCsv(ConnectorProject.CurrentProject) { Icon = Icon };
            if (form.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                // After a CSV import the whole tree is rebuilt from the project instead of being
                // patched node by node.
                UISupport.PopulateTreeViewWithProject(treeViewConnectorOverview, ConnectorProject.CurrentProject, true);
            }
        }

        /// <summary>
        /// Offers, for each model member that refers to a model referenced exactly once in the
        /// project, to turn that member into an embedded object that takes over the referenced
        /// model's member list.
        /// </summary>
        private void embeddModelsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<Refactoring> refactorings = new List<Refactoring>();

            var models = ConnectorProject.CurrentProject.Models;
            for (int i = 0; i < models.Count; i++)
            {
                var model = models[i];

                // CountModelUsage counts only Object-type references, including those nested
                // inside embedded members, so a count of 1 means this member is the only such
                // reference.
                foreach (ModelParameter mp in model.Members.Where(m => m.Model != null))
                {
                    if(CountModelUsage(mp.Model) == 1)
                    { 
                        // The foreach variable mp is new on each pass, so each queued action
                        // changes its own member. The action clears mp.Model, which is why the
                        // Description below, which reads mp.Model.Name, is built now and not when
                        // the action runs.
                        Action action = () =>
                        {
                            mp.ModelParameterType = ModelParameterType.EmbeddedObject;
                            mp.Members = mp.Model.Members;
                            mp.Model = null;

                        };

                        refactorings.Add(new Refactoring
                        {
                            Description = $"Remove model '{mp.Model.Name}' and replace its usage in model '{model.Name}' to an embedded object (containing the members of '{mp.Model.Name}')?",
                            Action = action,
                            BreakingChange = true,
                            IsApplicable = () => true
                        });
                    }
                }
            }

            // With no candidates, only this message appears; the ForEach below then has nothing to
            // offer.
            if (!refactorings.Any())
            {
                MessageBox.Show("No models that can be embedded found.", "Done", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            refactorings.ForEach(a =>
            {
                // Here a refactoring without IsApplicable is skipped; every refactoring built
                // above sets it to return true.
                if (a.IsApplicable == null || !a.IsApplicable())
                {
                    return;
                }

                string messageText = a.Description;

                // Every refactoring in this handler is marked as breaking, so the machine-step
                // warning is always appended.
                if (a.BreakingChange)
                {
                    messageText += "\r\n\r\nNote that by doing this you will break any existing machine step that uses an operation which uses this model. The operation has to be reselected in the machine step.";
                }

                if (MessageBox.Show(messageText, "Confirm action", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    a.Action();
                }
            });
        }

        /// <summary>
        /// Counts Object-type members that point to the given model by reference, across the
        /// members of every project model, recursing into embedded objects. Example: model A has an
        /// Object member pointing to B, and model C has an embedded member containing another
        /// Object member pointing to B, so the count for B is 2.
        /// </summary>
        int CountModelUsage(Model model)
        {
            int usages = 0;

            void CountAmongMembers(List<ModelParameter> list)
            {
                foreach (ModelParameter p in list)
                {
                    // Only Object members are counted and only EmbeddedObject members are searched
                    // deeper; all other member types are ignored.
                    switch (p.ModelParameterType)
                    {
                        case ModelParameterType.Object:
                            if (p.Model == model)
                                usages++;
                            break;
                        case ModelParameterType.EmbeddedObject:
                            CountAmongMembers(p.Members);
                            break;
                    }
                }
            }

            foreach (Model m in GetCurrentProject().Models)
            {
                CountAmongMembers(m.Members);
            }

            return usages;
        }

        /// <summary>
        /// Offers to remove each model whose CountModelUsageInProject is 0, deleting both its tree
        /// node and its entry in the project's model list.
        /// </summary>
        private void cleanupModelsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<Refactoring> refactorings = new List<Refactoring>();

            var models = ConnectorProject.CurrentProject.Models;
            // Models are only removed later, when the queued actions run, so walking the list by
            // index here is not disturbed by removals.
            for (int i = 0; i < models.Count; i++)
            {
                var model = models[i];
                if (model.CountModelUsageInProject(ConnectorProject.CurrentProject) == 0)
                {
                    refactorings.Add(new Refactoring
                    {
                        Description = "Model '" + model.Name + "' is not used by any operation. Remove it from project?",
                        Action = () =>
                        {
                            // The model node is looked up under the first ModelTreeNodeRoot among
                            // the top-level nodes; First throws InvalidOperationException if that
                            // root or a matching node is absent.
                            var modelNode =
                                ((ModelTreeNodeRoot) (treeViewConnectorOverview.Nodes.OfType<ModelTreeNodeRoot>().First()))
                                .Nodes.OfType<ModelTreeNode>().First(modelTreeNode => modelTreeNode.Model == model);
                            modelNode.Parent.Nodes.Remove(modelNode);
                            models.Remove(model);
                        },
                        BreakingChange = false
                    });
                }
            }


            if (!refactorings.Any())
            {
                MessageBox.Show("No models to clean up, all models are used.", "Done", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // Usage is counted once, before any prompt, and Yes (Button1) is the default here,
            // unlike the other refactoring prompts.
            refactorings.ForEach(a =>
            {
                string messageText = a.Description;

                if (MessageBox.Show(messageText, "Confirm action", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    a.Action();
                }
            });
        }

        /// <summary>
        /// Adds the new container at project level when the connector node is selected, or nested
        /// inside a container when a container node is selected; for any other node it does
        /// nothing.
        /// </summary>
        private void newContainerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ConnectorTreeNode connectorTreeNode = treeViewConnectorOverview.SelectedNode as ConnectorTreeNode;
            if (connectorTreeNode != null)
            {
                AddNewContainer(connectorTreeNode, ConnectorProject.CurrentProject, ConnectorProject.CurrentProject.Containers);
                return;
            }

            ContainerTreeNode containerTreeNode = treeViewConnectorOverview.SelectedNode as ContainerTreeNode;
            if (containerTreeNode != null)
            {
                AddNewContainer(containerTreeNode, containerTreeNode.Container, containerTreeNode.Container.Containers);
            }
        }

        /// <summary>
        /// Edits a new OperationContainer in a validated dialog. On OK it adds the container to the
        /// sibling list, inserts its node among the container nodes, applies the parent's headers
        /// and selects the new node. At project level the parent cast yields null, so the container
        /// gets no OperationContainer parent.
        /// </summary>
        static void AddNewContainer(System.Windows.Forms.TreeNode node, IContainer parentContainer, List<OperationContainer> existingContainers)
        {
            var operationContainer = new OperationContainer(ConnectorProject.CurrentProject, parentContainer as OperationContainer);

            // Returns a list of problems, and an empty list means the input is valid; a blank name
            // yields "Container must have a name", and a name already used by a sibling yields the
            // duplicate message.
            Func<OperationContainer, List<OperationContainer>, List<string>> validate = (operation, list) =>
            {
                var problems = new List<string>();
                if (list.Any(op => op.Name == operation.Name))
                {
                    problems.Add("There is already a container with name " + operation.Name);
                }

                if (string.IsNullOrWhiteSpace(operation.Name))
                {
                    problems.Add("Container must have a name");
                }

                return problems;
            };
            AmazingPropertyGrid pg = new AmazingPropertyGrid { CategoryComparer = UISupport.CategorySortOrder };
            var adapter = GetAdapterForOperationContainer(operationContainer);

            // Name is listed before Description in the grid.
            adapter.NameComparer = new SortOrderComparer { SortOrder = { "Name", "Description" } };

            pg.PropertyGridAdapter = adapter;
            if (UISupport.ShowEditItemForm(operationContainer, existingContainers, "New container", pg, validate, newItem: true))
            {
                existingContainers.Add(operationContainer);
                var newOperationTreeNode = new ContainerTreeNode(operationContainer);
                // Only container nodes are compared. The new node goes before the first one for
                // which the ordinal comparison yields -1; otherwise it goes at index
                // operations.Count, just after the last container node and before any operation
                // nodes.
                var operations = node.Nodes.OfType<ContainerTreeNode>().ToList();
                if (!operations.Any())
                {
                    node.Nodes.Insert(0, newOperationTreeNode);
                }
                else
                {
                    bool added = false;
                    for (int i = 0; i < operations.Count; i++)
                    {
                        if (string.Compare(newOperationTreeNode.Text, operations[i].Text, StringComparison.Ordinal) == -1)
                        {
                            node.Nodes.Insert(i, newOperationTreeNode);
                            added = true;
                            break;
                        }
                    }

                    if (!added)
                    {
                        node.Nodes.Insert(operations.Count, newOperationTreeNode);
                    }
                }

                // Each header group is copied from the parent in a separate call, after the
                // container is already in its list and in the tree.
                PropogateRequestHeaders(new[] { operationContainer }, parentContainer, true);
                PropogateEntityHeaders(new[] { operationContainer }, parentContainer, true);
                PropogateGeneralHeaders(new[] { operationContainer }, parentContainer, true);
                PropogateResponseHeaders(new[] { operationContainer }, parentContainer, true);

                // EnsureVisible expands the ancestors and scrolls to the node before it is made
                // the selection.
                newOperationTreeNode.EnsureVisible();
                newOperationTreeNode.TreeView.SelectedNode = newOperationTreeNode;
            }
        }


        /// <summary>
        /// Creates an operation with a default 200 "OK" output and the placeholder Id "NEW", then
        /// edits it in a property grid that hides the header, content and output properties. On OK
        /// it fixes up the names, adds the operation to the parent, inserts its node after the
        /// container nodes, applies the parent's headers and URL parameters, and returns the node;
        /// on cancel it returns null.
        /// </summary>
        private OperationTreeNode AddNewOperation(System.Windows.Forms.TreeNode node, IContainer parent)
        {
            Operation operation = new Operation(ConnectorProject.CurrentProject, parent as OperationContainer);
            operation.Output.OutputParameters.Add(
        new OutputParameter

        { HttpStatusCode = 200

            ,
            OutputParameterType = OutputParameterType.None
            ,
            Name = "OK"}
                );
            operation.Id = "NEW";
            AmazingPropertyGrid pg = new AmazingPropertyGrid();
            pg.CategoryComparer = UISupport.CategorySortOrder;
            var adapter = GetAdapterForOperation(operation);
            var t = typeof(Operation);
            // The hidden properties cannot be set in the creation dialog; the header values come
            // from the parent through the Propogate calls below.
            adapter.IgnoreProperties.Add(t.GetProperty("ContentType"));
            adapter.IgnoreProperties.Add(t.GetProperty("GeneralHeaders"));
            adapter.IgnoreProperties.Add(t.GetProperty("RequestHeaders"));
            adapter.IgnoreProperties.Add(t.GetProperty("EntityHeaders"));
            adapter.IgnoreProperties.Add(t.GetProperty("ResponseHeaders"));
            adapter.IgnoreProperties.Add(t.GetProperty("ContentEncodingCodepage"));
            adapter.IgnoreProperties.Add(t.GetProperty("Output"));



            pg.PropertyGridAdapter = adapter;
            if (UISupport.ShowEditItemForm(operation, parent.Operations, "New operation", pg, newItem: true))
            {
                // A blank DisplayName takes the Id as entered, for example "getUser", before
                // EnsureIdIsValid runs.
                if (string.IsNullOrWhiteSpace(operation.DisplayName))
                {
                    operation.DisplayName = operation.Id;
                }

                operation.EnsureIdIsValid();

                parent.Operations.Add(operation);
                var newOperationTreeNode = new OperationTreeNode(operation, true);
                var operations = node.Nodes.OfType<OperationTreeNode>().ToList();
                // Container nodes come before operation nodes, so position i among the operations
                // is child index i + addOffset; with 2 container nodes, inserting before the first
                // operation uses index 2.
                var addOffset = node.Nodes.OfType<ContainerTreeNode>().Count();
                if (!operations.Any())
                {
                    node.Nodes.Insert(0, newOperationTreeNode);
                }
                else
                {
                    bool added = false;
                    for (int i = 0; i < operations.Count; i++)
                    {
                        if (string.Compare(newOperationTreeNode.Text, operations[i].Text, StringComparison.Ordinal) == -1)
                        {
                            node.Nodes.Insert(i + addOffset, newOperationTreeNode);
                            added = true;
                            break;
                        }
                    }

                    if (!added)
                    {
                        // With no later name found, the node is appended after all children, which
                        // places it after the last operation.
                        node.Nodes.Add(newOperationTreeNode);
                    }
                }

                PropogateRequestHeaders(new[] { operation }, parent, true);
                PropogateEntityHeaders(new[] { operation }, parent, true);
                PropogateGeneralHeaders(new[] { operation }, parent, true);
                PropogateResponseHeaders(new[] { operation }, parent, true);
                // The URL parameters are refreshed after the headers are applied, once the node is
                // in the tree.
                RefreshUrlParameters(newOperationTreeNode);

                newOperationTreeNode.EnsureVisible();
                newOperationTreeNode.TreeView.SelectedNode = newOperationTreeNode;

                return newOperationTreeNode;
            }
            return null;
        }


        /// <summary>
        /// The returned node is not used; selecting any node other than the connector or a
        /// container does nothing.
        /// </summary>
        private void newOperationToolStripMenuItem_Click(object sender, EventArgs e)
        {

            var selectedNode = treeViewConnectorOverview.SelectedNode;
            if (selectedNode is ConnectorTreeNode treeNode)
            {
                AddNewOperation(treeNode, ConnectorProject.CurrentProject);
            }

            else if (selectedNode is ContainerTreeNode opContainer)
            {
                AddNewOperation(opContainer, opContainer.Container);
            }

        }

        /// <summary>
        /// Converts the selected Object-type model parameter into an embedded object, and offers to
        /// remove the model if this parameter was its only user.
        /// </summary>
        private void convertToEmbeddedModelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.TreeNode node = treeViewConnectorOverview.SelectedNode;
            if (node is ModelParameterTreeNode mptn && mptn.ModelParameter.ModelParameterType == ModelParameterType.Object)
            {
                var mp = mptn.ModelParameter;

                List<Refactoring> refactorings = new List<Refactoring>();

                // Members are set before UpdateImage and UpdateChildNodes so the node redraws with
                // the embedded members; Model is cleared last.
                Action action = () =>
                {
                    mp.ModelParameterType = ModelParameterType.EmbeddedObject;
                    mp.Members = mp.Model.Members;
                    mptn.UpdateImage();
                    mptn.UpdateChildNodes();
                    mp.Model = null;
                };

                refactorings.Add(new Refactoring
                {
                    Description = "Replace usage of model '" + mp.Model.Name + "' with an embedded object (containing the members of '" + mp.Model.Name + "')?",
                    Action = action,
                    BreakingChange = TargetVersion != null,
                });

                // A count of 1 means this parameter is the model's only user. The model is stored
                // in modelToRemove because the first action sets mp.Model to null, and
                // IsApplicable offers the removal only if that first action was accepted.
                if (mp.Model.CountModelUsageInProject(ConnectorProject.CurrentProject) == 1)
                {
                    Model modelToRemove = mp.Model;
                    refactorings.Add(new Refactoring
                    {
                        Description = "The model '" + modelToRemove.Name + "' is not used anymore. Remove it?",
                        Action = () =>
                        {
                            var modelNode =
                                ((ModelTreeNodeRoot)(treeViewConnectorOverview.Nodes.OfType<ModelTreeNodeRoot>().First()))
                                .Nodes.OfType<ModelTreeNode>().First(modelTreeNode => modelTreeNode.Model == modelToRemove);
                            modelNode.Parent.Nodes.Remove(modelNode);
                            GetCurrentProject().Models.Remove(modelToRemove);
                        },
                        BreakingChange = false,
                        IsApplicable = () => mp.Model == null,
                    });
                }

                refactorings.ForEach(a =>
                {
                    // Unlike the embed-models handler, a missing IsApplicable counts as applicable
                    // here, so the first refactoring is always offered.
                    if (a.IsApplicable != null && !a.IsApplicable())
                    {
                        return;
                    }

                    string messageText = a.Description;

                    if (a.BreakingChange)
                    {
                        messageText += "\r\n\r\nNote that by doing this you will break any existing machine step that uses an operation which uses this model. The operation has to be reselected in the machine step.";
                    }

                    if (MessageBox.Show(messageText, "Confirm action", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        a.Action();
                    }
                });

                // The property grid is set up again for the changed parameter; the context menu is
                // adjusted whatever node was selected.
                SetupAdapterForSelectedModelParameter(mptn);
            }

            AdjustTreeContextMenu();
        }

    }
}
