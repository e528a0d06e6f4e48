/*
 * Menu handlers behind the connector overview tree, covering sorting, context-menu state, model
 * cloning, bulk authorization changes and bulk parameter insertion. Every handler starts from
 * treeViewConnectorOverview.SelectedNode and switches on its node type. It changes the
 * configuration objects first (project models, containers, operations, model members, parameters)
 * and then brings the tree back in line by reloading nodes, rebuilding child lists or adding
 * nodes. AdjustTreeContextMenu reads the shared cutNode and copyNode fields to decide where paste
 * is offered. Cloned models go into ConnectorProject.CurrentProject.Models.
 */
using System.Linq;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    public partial class DefineOperations : System.Windows.Forms.Form
    {
        /// <summary>
        /// Sorts the data behind a node by name and then makes the tree match. The default is
        /// ascending; descending reverses it. Model roots, models and model parameters refresh
        /// their own nodes and return early. Containers and connectors fall through to the node
        /// rebuild at the end. Any other node type, including null, reaches the bare return and
        /// nothing changes.
        /// </summary>
        private void ArrangeNodeChildren(System.Windows.Forms.TreeNode node, bool descending = false)
        {
            // The model root sorts the project-wide model list itself, so a RefreshChildren call
            // is enough to redraw it and the shared reorder below is skipped.
            ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ModelTreeNodeRoot modelTreeRoot = node as ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ModelTreeNodeRoot;
            if (modelTreeRoot != null)
            {
                if (descending)
                {
                    // Descending order comes from swapping the compare arguments. With
                    // OrdinalIgnoreCase, "alpha" and "Beta" come out as Beta, alpha here and
                    // alpha, Beta in the ascending branch. List.Sort is not stable, so names that
                    // are equal apart from case may change places.
                    modelTreeRoot.Project.Models.Sort((op1, op2) => string.Compare(op2.Name, op1.Name, System.StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    modelTreeRoot.Project.Models.Sort((op1, op2) => string.Compare(op1.Name, op2.Name, System.StringComparison.OrdinalIgnoreCase));
                }
                modelTreeRoot.RefreshChildren(true);
                return;
            }
            // For containers and connectors, the child containers and the operations are kept in
            // two separate lists. Each list is sorted on its own: containers by Name, operations
            // by DisplayName.
            ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ContainerTreeNode containerTreeNode = node as ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ContainerTreeNode;
            if (containerTreeNode != null)
            {
                if (descending)
                {
                    containerTreeNode.Container.Containers.Sort((container, operationContainer) => string.Compare(operationContainer.Name, container.Name, System.StringComparison.OrdinalIgnoreCase));
                    containerTreeNode.Container.Operations.Sort((op1, op2) => string.Compare(op2.DisplayName, op1.DisplayName, System.StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    containerTreeNode.Container.Containers.Sort((container, operationContainer) => string.Compare(container.Name, operationContainer.Name, System.StringComparison.OrdinalIgnoreCase));
                    containerTreeNode.Container.Operations.Sort((op1, op2) => string.Compare(op1.DisplayName, op2.DisplayName, System.StringComparison.OrdinalIgnoreCase));
                }
            }
            else
            {
                // The same pair of sorts runs on the connector project's top-level containers and
                // operations.
                ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ConnectorTreeNode connectorTreeNode = node as ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ConnectorTreeNode;
                if (connectorTreeNode != null)
                {
                    if (descending)
                    {
                        connectorTreeNode.ConnectorProject.Containers.Sort((container, operationContainer) => string.Compare(operationContainer.Name, container.Name, System.StringComparison.OrdinalIgnoreCase));
                        connectorTreeNode.ConnectorProject.Operations.Sort((op1, op2) => string.Compare(op2.DisplayName, op1.DisplayName, System.StringComparison.OrdinalIgnoreCase));
                    }
                    else
                    {
                        connectorTreeNode.ConnectorProject.Containers.Sort((container, operationContainer) => string.Compare(container.Name, operationContainer.Name, System.StringComparison.OrdinalIgnoreCase));
                        connectorTreeNode.ConnectorProject.Operations.Sort((op1, op2) => string.Compare(op1.DisplayName, op2.DisplayName, System.StringComparison.OrdinalIgnoreCase));
                    }
                }
                else
                {
                    // Model members are replaced with a new list instead of being sorted in place.
                    // OrderBy uses the default culture-sensitive string comparer here, not
                    // OrdinalIgnoreCase, and keeps equal names in their previous order.
                    ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ModelTreeNode modelTreeNode = node as ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ModelTreeNode;
                    if (modelTreeNode != null)
                    {
                        if (descending)
                        {
                            modelTreeNode.Model.Members = System.Linq.Enumerable.ToList<ElbeRix.Flow.Connector.Rest.Configuration.ModelParameter>(System.Linq.Enumerable.OrderByDescending<ElbeRix.Flow.Connector.Rest.Configuration.ModelParameter, string>(modelTreeNode.Model.Members, (System.Func<ElbeRix.Flow.Connector.Rest.Configuration.ModelParameter, string>)((ElbeRix.Flow.Connector.Rest.Configuration.ModelParameter parameter) => { return parameter.Name; })));
                        }
                        else
                        {
                            modelTreeNode.Model.Members = System.Linq.Enumerable.ToList<ElbeRix.Flow.Connector.Rest.Configuration.ModelParameter>(System.Linq.Enumerable.OrderBy<ElbeRix.Flow.Connector.Rest.Configuration.ModelParameter, string>(modelTreeNode.Model.Members, (System.Func<ElbeRix.Flow.Connector.Rest.Configuration.ModelParameter, string>)((ElbeRix.Flow.Connector.Rest.Configuration.ModelParameter parameter) => { return parameter.Name; })));
                        }
                        // Reload rebuilds the model's nodes from the new Members list. Setting up
                        // the adapter and selecting the node again keep the detail view on the
                        // model that was just sorted.
                        modelTreeNode.Reload();
                        SetupAdapterForSelectedModel(modelTreeNode);
                        treeViewConnectorOverview.SelectedNode = node;
                        return;
                    }
                    // A nested parameter sorts only its own Members. The redraw, though, happens
                    // on the owning model node.
                    ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ModelParameterTreeNode modelParameterTreeNode = node as ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ModelParameterTreeNode;
                    if (modelParameterTreeNode != null)
                    {
                        if (descending)
                        {
                            modelParameterTreeNode.ModelParameter.Members = System.Linq.Enumerable.ToList<ElbeRix.Flow.Connector.Rest.Configuration.ModelParameter>(System.Linq.Enumerable.OrderByDescending<ElbeRix.Flow.Connector.Rest.Configuration.ModelParameter, string>(modelParameterTreeNode.ModelParameter.Members, (System.Func<ElbeRix.Flow.Connector.Rest.Configuration.ModelParameter, string>)((ElbeRix.Flow.Connector.Rest.Configuration.ModelParameter parameter) => { return parameter.Name; })));
                        }
                        else
                        {
                            modelParameterTreeNode.ModelParameter.Members = System.Linq.Enumerable.ToList<ElbeRix.Flow.Connector.Rest.Configuration.ModelParameter>(System.Linq.Enumerable.OrderBy<ElbeRix.Flow.Connector.Rest.Configuration.ModelParameter, string>(modelParameterTreeNode.ModelParameter.Members, (System.Func<ElbeRix.Flow.Connector.Rest.Configuration.ModelParameter, string>)((ElbeRix.Flow.Connector.Rest.Configuration.ModelParameter parameter) => { return parameter.Name; })));
                        }
                        // Climbs past intermediate parameter nodes to the first ModelTreeNode
                        // ancestor. Reloading that ancestor is what rebuilds the nested
                        // parameter's children.
                        System.Windows.Forms.TreeNode parentNode = modelParameterTreeNode.Parent;
                        while (!(parentNode is ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ModelTreeNode))
                        {
                            parentNode = parentNode.Parent;
                        }
                        (parentNode as ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ModelTreeNode)?.Reload();
                        // Selecting the parameter node again after the model reload keeps the
                        // current selection on the parameter whose members were sorted.
                        SetupAdapterForSelectedModelParameter(modelParameterTreeNode);
                        treeViewConnectorOverview.SelectedNode = modelParameterTreeNode;
                        return;
                    }
                    return;
                }
            }
            // Only reached for containers and connectors, whose data lists were sorted just above.
            // The tree nodes are then reordered by hand: containers first, then operations. Both
            // groups follow the requested direction, like the data order.
            System.Windows.Forms.TreeNode[] containerNodes = System.Linq.Enumerable.ToArray<System.Windows.Forms.TreeNode>(System.Linq.Enumerable.OrderBy<ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ContainerTreeNode, string>(System.Linq.Enumerable.OfType<ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ContainerTreeNode>(node.Nodes), (System.Func<ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ContainerTreeNode, string>)((ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ContainerTreeNode n) => { return n.Container.Name; })));
            // Operation nodes without a DisplayName are ordered by Id instead. The tree order uses
            // the default comparer, while the data lists above use OrdinalIgnoreCase.
            System.Windows.Forms.TreeNode[] operationNodes = System.Linq.Enumerable.ToArray<System.Windows.Forms.TreeNode>(System.Linq.Enumerable.OrderBy<ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.OperationTreeNode, string>(System.Linq.Enumerable.OfType<ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.OperationTreeNode>(node.Nodes), (System.Func<ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.OperationTreeNode, string>)((ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.OperationTreeNode n) => { return n.Operation.DisplayName ?? n.Operation.Id; })));
            // Descending is made by reversing the ascending arrays, so items with equal keys also
            // swap their relative order.
            if (descending)
            {
                System.Array.Reverse(containerNodes);
                System.Array.Reverse(operationNodes);
            }
            // After Clear, only ContainerTreeNode and OperationTreeNode children are added back.
            // All containers go first, so an operation never appears above a container.
            node.Nodes.Clear();
            node.Nodes.AddRange(containerNodes);
            node.Nodes.AddRange(operationNodes);
        }

        /// <summary>
        /// The ascending entry point. When nothing is selected, ArrangeNodeChildren receives null
        /// and changes nothing.
        /// </summary>
        private void sortMenuItem_Click(object sender, System.EventArgs e) { ArrangeNodeChildren(treeViewConnectorOverview.SelectedNode); }

        /// <summary>
        /// The descending entry point. It works on the same selected node as the ascending handler.
        /// </summary>
        private void sortMenuItemDescending_Click(object sender, System.EventArgs e) { ArrangeNodeChildren(treeViewConnectorOverview.SelectedNode, true); }

        /// <summary>
        /// Sets up the tree context menu for the current selection. It first hides or disables
        /// every optional item and then turns back on only the items that suit the selected node
        /// type and the cut or copy state. Because of that reset, nothing from the previous
        /// selection is left over.
        /// </summary>
        private void AdjustTreeContextMenu()
        {
            newContainerToolStripMenuItem.Visible = false;
            newOperationToolStripMenuItem.Visible = false;
            toolStripSeparatorNewContainerOrOperation.Visible = false;
            cloneModelToolStripMenuItem.Visible = false;

            cutToolStripMenuItem.Enabled = false;
            copyToolStripMenuItem.Enabled = false;
            pasteToolStripMenuItem.Enabled = false;
            sortMenuItem.Enabled = false;
            authorizationToolStripMenuItem.Enabled = false;
            addMultipleParametersToolStripMenuItem.Visible = false;
            removeAllParametersToolStripMenuItem.Visible = false;
            toolStripSeparatorParams.Visible = false;
            convertToIndependentModelToolStripMenuItem.Visible = false;
            convertToEmbeddedModelToolStripMenuItem.Visible = false;
            cloneOperationToolStripMenuItem.Visible = false;
            toolStripMenuItemCategorized.Visible = false;
            moveUpToolStripMenuItem.Visible = false;
            moveDownToolStripMenuItem.Visible = false;
            testOperationToolStripMenuItem.Enabled = false;

            // The selection is read only after the reset, so an empty selection leaves every
            // optional item off.
            System.Windows.Forms.TreeNode selectedNode = treeViewConnectorOverview.SelectedNode;

            if (selectedNode == null) { return; }

            // A pending cut can be pasted only onto a connector or a container node.
            if (cutNode != null)
            {
                if (selectedNode is ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ConnectorTreeNode || selectedNode is ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ContainerTreeNode)
                {
                    pasteToolStripMenuItem.Enabled = true;
                }
            }
            // A copied model parameter can be pasted onto a model or onto another model parameter.
            // A copied operation parameter can be pasted onto a parameter root or an operation.
            // The three checks can only set paste to true and never clear it.
            if (copyNode is ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ModelParameterTreeNode)
            {
                if (selectedNode is ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ModelTreeNode || selectedNode is ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ModelParameterTreeNode)
                {
                    pasteToolStripMenuItem.Enabled = true;
                }
            }
            if (copyNode is ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ParameterTreeNode)
            {
                if (selectedNode is ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ParameterTreeNodeRoot || selectedNode is ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.OperationTreeNode)
                {
                    pasteToolStripMenuItem.Enabled = true;
                }
            }

            System.Windows.Forms.TreeNode parentNode;
            // The switch matches on the runtime node type, and only the first matching case runs.
            switch (selectedNode)
            {
                case ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ConnectorTreeNode _:
                case ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ContainerTreeNode _:
                    cutToolStripMenuItem.Enabled = true;
                    sortMenuItem.Enabled = true;
                    authorizationToolStripMenuItem.Enabled = true;
                    newContainerToolStripMenuItem.Visible = true;
                    newOperationToolStripMenuItem.Visible = true;
                    toolStripSeparatorNewContainerOrOperation.Visible = true;
                    break;
                // The model root allows sorting and shows the categorized toggle, whose checked
                // state mirrors the root's ShowCategories.
                case ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ModelTreeNodeRoot modelTreeNodeRoot:
                    sortMenuItem.Enabled = true;
                    toolStripMenuItemCategorized.Visible = true;
                    // The handler is detached while Checked is set. Otherwise syncing the check
                    // mark to ShowCategories would raise CheckedChanged as if the user had clicked
                    // it. The same pattern repeats for the transform root.
                    toolStripMenuItemCategorized.CheckedChanged -= toolStripMenuItemCategorized_CheckedChanged;
                    toolStripMenuItemCategorized.Checked = modelTreeNodeRoot.ShowCategories;
                    toolStripMenuItemCategorized.CheckedChanged += toolStripMenuItemCategorized_CheckedChanged;
                    break;
                case ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ModelTransformTreeNodeRoot modelTransformTreeNodeRoot:
                    toolStripMenuItemCategorized.Visible = true;
                    toolStripMenuItemCategorized.CheckedChanged -= toolStripMenuItemCategorized_CheckedChanged;
                    toolStripMenuItemCategorized.Checked = modelTransformTreeNodeRoot.ShowCategories;
                    toolStripMenuItemCategorized.CheckedChanged += toolStripMenuItemCategorized_CheckedChanged;
                    break;
                // Operations can be cut, cloned and tested, but not sorted, because sorting works
                // on containers.
                case ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.OperationTreeNode _:
                    cutToolStripMenuItem.Enabled = true;
                    cloneOperationToolStripMenuItem.Visible = true;
                    testOperationToolStripMenuItem.Enabled = true;
                    break;
                case ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ModelTreeNode _:
                    cloneModelToolStripMenuItem.Visible = true;
                    sortMenuItem.Enabled = true;
                    break;
                // Model parameters can be copied and moved. Sorting stays off unless the parameter
                // is an embedded object that has members.
                case ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ModelParameterTreeNode modelParameterTreeNode:
                    copyToolStripMenuItem.Enabled = true;
                    moveUpToolStripMenuItem.Visible = true;
                    moveDownToolStripMenuItem.Visible = true;
                    moveUpToolStripMenuItem.Enabled = true;
                    moveDownToolStripMenuItem.Enabled = true;
                    if (modelParameterTreeNode.ModelParameter.ModelParameterType == ElbeRix.Flow.Connector.Rest.Configuration.ModelParameterType.Object)
                    {
                        convertToEmbeddedModelToolStripMenuItem.Visible = true;
                        // The convert-to-embedded item appears for every Object parameter but is
                        // enabled only when the parameter refers to a real model, meaning one that
                        // is not null, Model.None or Model.Undefined.
                        convertToEmbeddedModelToolStripMenuItem.Enabled = modelParameterTreeNode.ModelParameter.Model != null && modelParameterTreeNode.ModelParameter.Model != ElbeRix.Flow.Connector.Rest.Configuration.Model.None && modelParameterTreeNode.ModelParameter.Model != ElbeRix.Flow.Connector.Rest.Configuration.Model.Undefined;
                        sortMenuItem.Enabled = false;
                    }
                    else if (modelParameterTreeNode.ModelParameter.ModelParameterType == ElbeRix.Flow.Connector.Rest.Configuration.ModelParameterType.EmbeddedObject && modelParameterTreeNode.ModelParameter.Members.Count > 0)
                    {
                        // An embedded object with at least one member can be converted to an
                        // independent model and its members sorted. An empty embedded object gets
                        // neither option.
                        convertToIndependentModelToolStripMenuItem.Visible = true;
                        sortMenuItem.Enabled = true;
                    }

                    // Any inherited ancestor member locks sorting and moving for everything
                    // beneath it. The &= keeps a value already false once it is false. The moveUp
                    // and moveDown Enabled flags are reset to true above for each selection.
                    parentNode = modelParameterTreeNode.Parent;
                    // The walk stops at the first ancestor that is not a model parameter, usually
                    // the model node itself.
                    while (parentNode is ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ModelParameterTreeNode modelParameterNode)
                    {
                        sortMenuItem.Enabled &= !modelParameterNode.IsInherited;
                        moveUpToolStripMenuItem.Enabled &= !modelParameterNode.IsInherited;
                        moveDownToolStripMenuItem.Enabled &= !modelParameterNode.IsInherited;
                        parentNode = modelParameterNode.Parent;
                    }
                    break;
                case ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ParameterTreeNodeRoot _:
                    addMultipleParametersToolStripMenuItem.Visible = true;
                    removeAllParametersToolStripMenuItem.Visible = true;
                    toolStripSeparatorParams.Visible = true;
                    break;
                case ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ParameterTreeNode parameterTreeNode:
                    // Path parameters cannot be copied. Every other parameter kind can.
                    if (parameterTreeNode.Parameter.ParameterKind != ElbeRix.Flow.Connector.Rest.Configuration.ParameterKind.Path)
                    {
                        copyToolStripMenuItem.Enabled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirrors the context-menu cut item's Enabled state onto cutToolStripMenuItem1. It runs
        /// only when that state actually changes.
        /// </summary>
        private void cutToolStripMenuItem_EnabledChanged(object sender, System.EventArgs e) { cutToolStripMenuItem1.Enabled = cutToolStripMenuItem.Enabled; }

        /// <summary>
        /// Keeps copyToolStripMenuItem1 in step with the context-menu copy item in the same way.
        /// </summary>
        private void copyToolStripMenuItem_EnabledChanged(object sender, System.EventArgs e) { copyToolStripMenuItem1.Enabled = copyToolStripMenuItem.Enabled; }

        /// <summary>
        /// Keeps pasteToolStripMenuItem1 in step with the context-menu paste item in the same way.
        /// </summary>
        private void pasteToolStripMenuItem_EnabledChanged(object sender, System.EventArgs e) { pasteToolStripMenuItem1.Enabled = pasteToolStripMenuItem.Enabled; }

        /// <summary>
        /// Creates a new model from the selected model. BaseModel and the category entries are
        /// carried over as the same objects, not copied. Name is not copied.
        /// </summary>
        private void cloneModelToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (treeViewConnectorOverview.SelectedNode is ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ModelTreeNode modelTreeNode)
            {
                ElbeRix.Flow.Connector.Rest.Configuration.Model clonedModel = new ElbeRix.Flow.Connector.Rest.Configuration.Model
                {
                    Description = modelTreeNode.Model.Description,
                    XmlNamespace = modelTreeNode.Model.XmlNamespace,
                    XmlTypeName = modelTreeNode.Model.XmlTypeName,
                    BaseModel = modelTreeNode.Model.BaseModel,
                };
                clonedModel.Categories.AddRange(modelTreeNode.Model.Categories);
                // The edit form receives the project's model list and Model.ValidateNewModel. The
                // clone is only added if the form returns true.
                if (UISupport.ShowEditItemForm<ElbeRix.Flow.Connector.Rest.Configuration.Model>(
                    clonedModel,
                    ElbeRix.Flow.Connector.Rest.Configuration.ConnectorProject.CurrentProject.Models,
                    "New Model",
                    clonedModel.GetAmazingPropertyGridForNewModel(treeViewConnectorOverview),
                    ElbeRix.Flow.Connector.Rest.Configuration.Model.ValidateNewModel,
                    null,
                    true))
                {
                    // Members are cloned one by one only after the user confirms, so cancelling
                    // creates no member copies.
                    modelTreeNode.Model.Members.ForEach(m => clonedModel.Members.Add(m.Clone()));
                    ElbeRix.Flow.Connector.Rest.Configuration.ConnectorProject.CurrentProject.Models.Add(clonedModel);
                    // The new node is appended under the same parent as the source model. It is
                    // not inserted in sorted order.
                    modelTreeNode.Parent.Nodes.Add(new ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ModelTreeNode(clonedModel, false, true));
                }
            }
        }

        /// <summary>
        /// Lets the user pick one authorization scheme and attaches it to the operations under a
        /// selected connector or container. A cancelled selection returns null and nothing happens.
        /// For any other node type, the pick is made but nothing changes.
        /// </summary>
        private void ApplyAuthorizationToAllChildrenToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            ElbeRix.Flow.Connector.TaskAuthorization.IAuthorizationDefinition authDef = UISupport.ShowSelectItemForm<ElbeRix.Flow.Connector.TaskAuthorization.IAuthorizationDefinition>(ElbeRix.Flow.Connector.Rest.Configuration.ConnectorProject.CurrentProject.AuthorizationSchemes, "Select authorization");
            if (authDef == null) { return; }
            switch (treeViewConnectorOverview.SelectedNode)
            {
                case ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ConnectorTreeNode connectorRootNode:
                    // Operations that already hold a configuration for this definition, compared
                    // with object.Equals, are skipped. Running the command twice with the same
                    // scheme therefore adds nothing the second time.
                    foreach (ElbeRix.Flow.Connector.Rest.Configuration.Operation operation in connectorRootNode.ConnectorProject.GetAllOperations().Where(o => o.AuthorizationConfigurations.All(ac => !object.Equals(ac.OperationSecurityDefinition, authDef))))
                    {
                        // OAuth2 definitions are wrapped in OAuthOperationSecurityConfiguration.
                        // Every other definition type uses the plain
                        // OperationSecurityConfiguration.
                        if (authDef is ElbeRix.Flow.Connector.TaskAuthorization.OAuth2AuthorizationDefinition)
                        {
                            operation.AuthorizationConfigurations.Add(new ElbeRix.Flow.Connector.Rest.Configuration.OAuthOperationSecurityConfiguration
                            {
                                OperationSecurityDefinition = authDef
                            });
                        }
                        else
                        {
                            operation.AuthorizationConfigurations.Add(new ElbeRix.Flow.Connector.Rest.Configuration.OperationSecurityConfiguration
                            {
                                OperationSecurityDefinition = authDef
                            });
                        }
                    }
                    break;
                case ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ContainerTreeNode containerTreeNode:
                    // The container branch repeats the same filter and wrapping. It collects
                    // operations through the Extensions helper instead of the project method.
                    foreach (ElbeRix.Flow.Connector.Rest.Configuration.Operation operation in ElbeRix.Flow.Connector.Rest.Configuration.Extensions.GetAllOperations(containerTreeNode.Container).Where(o => o.AuthorizationConfigurations.All(ac => !object.Equals(ac.OperationSecurityDefinition, authDef))))
                    {
                        if (authDef is ElbeRix.Flow.Connector.TaskAuthorization.OAuth2AuthorizationDefinition)
                        {
                            operation.AuthorizationConfigurations.Add(new ElbeRix.Flow.Connector.Rest.Configuration.OAuthOperationSecurityConfiguration
                            {
                                OperationSecurityDefinition = authDef
                            });
                        }
                        else
                        {
                            operation.AuthorizationConfigurations.Add(new ElbeRix.Flow.Connector.Rest.Configuration.OperationSecurityConfiguration
                            {
                                OperationSecurityDefinition = authDef
                            });
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Removes every authorization configuration, of any scheme, from the operations under a
        /// selected connector or container, but only after the user confirms.
        /// </summary>
        private void removeAllAuthorizationOnAllChildrenToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // Button2 makes No the default button, so pressing Enter in the dialog cancels the
            // removal.
            if (System.Windows.Forms.MessageBox.Show("Are you sure you want to remove all authorization configuration of all children beneath '" + treeViewConnectorOverview.SelectedNode.Text + "'?", "Confirm", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2)
                == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            // Each operation's list is cleared completely. Nodes of other types fall through the
            // switch unchanged.
            switch (treeViewConnectorOverview.SelectedNode)
            {
                case ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ConnectorTreeNode connectorRootNode:
                    foreach (ElbeRix.Flow.Connector.Rest.Configuration.Operation operation in connectorRootNode.ConnectorProject.GetAllOperations())
                    {
                        operation.AuthorizationConfigurations.Clear();
                    }
                    break;
                case ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ContainerTreeNode containerTreeNode:
                    foreach (ElbeRix.Flow.Connector.Rest.Configuration.Operation operation in ElbeRix.Flow.Connector.Rest.Configuration.Extensions.GetAllOperations(containerTreeNode.Container))
                    {
                        operation.AuthorizationConfigurations.Clear();
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds parameters in bulk to the operation behind a selected parameter root node. Any
        /// other selection returns before the dialog opens.
        /// </summary>
        private void addMultipleParametersToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (!(treeViewConnectorOverview.SelectedNode is ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ParameterTreeNodeRoot parameterRootTreeNode))
            {
                return;
            }

            // The dialog takes the form's icon and is shown modally. Its Parameters are read only
            // after it returns OK.
            BulkInsertParameters bulkInsertParameters = new BulkInsertParameters
            {
                Icon = Icon
            };
            if (bulkInsertParameters.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                foreach (ElbeRix.Flow.Connector.Rest.Configuration.QueryParameter queryParameter in bulkInsertParameters.Parameters)
                {
                    // The name check is case-sensitive and runs against the list as it grows. With
                    // an existing "id" and input "id", "page", "page", only one "page" is added.
                    if (parameterRootTreeNode.Operation.Input.AllParameters.All(p => p.Name != queryParameter.Name))
                    {
                        parameterRootTreeNode.Operation.Input.AllParameters.Add(queryParameter);
                        // A tree node is added only for a parameter that was added to the data.
                        parameterRootTreeNode.Nodes.Add(new ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.ParameterTreeNode(queryParameter));
                    }
                }
                // The selection handler is called by hand with the same selected node, so the
                // detail view reflects the parameters that were just added.
                treeViewConnectorOverview_AfterSelect(treeViewConnectorOverview, new System.Windows.Forms.TreeViewEventArgs(treeViewConnectorOverview.SelectedNode, System.Windows.Forms.TreeViewAction.ByMouse));
            }
        }
    }
}
