/*
 * Handles the connector-definition form's tree work: importing an OpenAPI file into the current
 * project, cut, copy and paste of tree nodes, and the new, load and close steps. An import
 * converts YAML to JSON if needed and parses it as an OpenAPI document. It then fills
 * ConnectorProject.CurrentProject inside operationProgressInfo.Run and rebuilds the tree view from
 * that project. Paste moves or clones objects in the project model and moves or adds the matching
 * tree nodes in the same step, so the model and the view stay aligned. The cutNode and copyNode
 * fields carry the pending node from the cut or copy click to the paste click.
 */
using Newtonsoft.Json;
using NJsonSchema;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using YamlDotNet.Serialization;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Framework.Diagnostic;
using NSwag;
using ElbeRix.Controls.PropertyGrid;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    public partial class DefineOperations : Form
    {
        /// <summary>
        /// Finds the tree node shown for an operation by walking the same container path in the
        /// tree that the operation has in the model. First throws if any step finds no matching
        /// node.
        /// </summary>
        private OperationTreeNode FindOperationTreeNode(Operation operation)
        {
            OperationTreeNode result;
            // An operation with no container sits directly under the first connector node.
            if (operation.Container == null)
            {
                result = treeViewConnectorOverview.Nodes.OfType<ConnectorTreeNode>().First().Nodes.OfType<OperationTreeNode>().First(tn => tn.Operation == operation);
            }
            else
            {
                var cont = operation.Container;
                // Collects the operation's ancestor containers root-first by inserting each parent
                // at index 0. For an operation in C, where C sits in B and B sits in A, the list
                // becomes [A, B, C].
                var contParents = new List<OperationContainer>();
                while(cont != null)
                {
                    contParents.Insert(0, cont);
                    cont = cont.Container;
                }

                // Only the outermost container is looked up under the connector node; it is then
                // dropped from the list so the loop descends through the rest, B and then C in the
                // example.
                var node = treeViewConnectorOverview.Nodes.OfType<ConnectorTreeNode>().First().Nodes.OfType<ContainerTreeNode>().First(node1 => node1.Container == contParents[0]);
                contParents.RemoveAt(0);
                foreach (var c in contParents)
                {
                    node = node.Nodes.OfType<ContainerTreeNode>().First(node1 => node1.Container == c);
                }

                result = node.Nodes.OfType<OperationTreeNode>().First(tn => tn.Operation == operation);
            }
            return result;
        }

        /// <summary>
        /// Same path walk as FindOperationTreeNode, but the chain starts at the container's parent
        /// and the final lookup matches a container node, not an operation node.
        /// </summary>
        private ContainerTreeNode FindContainerTreeNode(OperationContainer container)
        {
            ContainerTreeNode result;
            // A top-level container is a direct child of the first connector node.
            if (container.Container == null)
            {
                result = treeViewConnectorOverview.Nodes.OfType<ConnectorTreeNode>().First().Nodes.OfType<ContainerTreeNode>().First(tn => tn.Container == container);
            }
            else
            {
                var cont = container.Container;
                var contParents = new List<OperationContainer>();
                while (cont != null)
                {
                    contParents.Insert(0, cont);
                    cont = cont.Container;
                }

                var node = treeViewConnectorOverview.Nodes.OfType<ConnectorTreeNode>().First().Nodes.OfType<ContainerTreeNode>().First(node1 => node1.Container == contParents[0]);
                contParents.RemoveAt(0);
                foreach (var c in contParents)
                {
                    node = node.Nodes.OfType<ContainerTreeNode>().First(node1 => node1.Container == c);
                }

                result = node.Nodes.OfType<ContainerTreeNode>().First(tn => tn.Container == container);
            }
            return result;
        }

        private void importSwaggerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only one file can be picked, and the filter offers only .json and .yaml names.
            var dlg = new OpenFileDialog { Filter = "OpenAPI specification (*.json;*.yaml)|*.json;*.yaml", Multiselect = false };

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                var fileName = dlg.FileName;
                ImportSwaggerFromFile(fileName);
            }
        }

        /// <summary>
        /// Imports an OpenAPI file into the current project, then rebuilds the tree view. Any
        /// exception thrown by Run, the tree rebuild or the arranging is shown in a message box
        /// rather than passed on.
        /// </summary>
        private void ImportSwaggerFromFile(string fileName)
        {
            try
            {
                // Clears earlier progress status before this import starts logging.
                operationProgressInfo.ResetStatus();
                operationProgressInfo.Run(() =>
                {
                    operationProgressInfo.AddLog(logLevel: OperationProgressSourceLevels.Information, message: "Importing Open API specification");

                    string json;
                    // The check is case-sensitive and matches only ".yaml". Any other name,
                    // including ".yml", is read as JSON text.
                    if (fileName.EndsWith(".yaml"))
                    {
                        using (StreamReader sr = new StreamReader(fileName))
                        {
                            var yamlContent = sr.ReadToEnd(); // Read the file into a string  
                            Deserializer deserializer = new Deserializer(); // Create a deserializer  
                            // YamlDotNet turns the YAML into a plain object graph, which
                            // Newtonsoft then writes back out as JSON, so both formats reach the
                            // same parser.
                            object deserialized = deserializer.Deserialize(new StringReader(yamlContent)); // Convert the string to an Object  
                            JsonSerializer jsonSerializer = new JsonSerializer(); // Create a serialized and configure if you want  
                            using (StringWriter stringWriter = new StringWriter())
                            {
                                jsonSerializer.Serialize(stringWriter, deserialized); // Convert it to a Json string  
                                json = stringWriter.ToString();
                            }
                        }
                    }
                    else
                    {
                        json = File.ReadAllText(fileName); // Read the file into a string  
                    }

                    // .Result blocks until the asynchronous parse finishes, because the
                    // surrounding delegate is synchronous.
                    var doc = OpenApiDocument.FromJsonAsync(json).Result;

                    // Pairs each schema in the document's definitions with the model returned for
                    // its key. The same list is then handed to the parameter, output and operation
                    // imports.
                    var list = doc.Definitions.Select(m => new ResolvedModelAndSchema() { Model = Model.GetUnresolvedModel(m.Key), Schema = m.Value }).ToList();

                    // Import models, parameters and outputs
                    ConnectorProject.CurrentProject.ImportModelsFromOpenApi(list, operationProgressInfo);
                    // Models are imported before parameters, outputs, security schemes and
                    // operations, and the three imports that take the list receive the one built
                    // from the definitions.
                    ConnectorProject.CurrentProject.ImportParametersFromOpenApi(doc, list, operationProgressInfo);
                    ConnectorProject.CurrentProject.ImportOutputsFromOpenApi(doc, list, operationProgressInfo);
                    ConnectorProject.CurrentProject.ImportSecuritySchemesFromOpenApi(doc, operationProgressInfo);

                    // Import operations
                    ConnectorProject.CurrentProject.ImportOperationsFromOpenApi(doc, list, operationProgressInfo);

                    // Root settings
                    if (doc.Info != null)
                    {
                        // A missing description becomes empty, a missing title becomes
                        // "DefaultConnectorName", and a missing version becomes "1.0". With no
                        // Info at all, the project keeps its current values.
                        ConnectorProject.CurrentProject.ConnectorDescription = doc.Info.Description ?? String.Empty;
                        ConnectorProject.CurrentProject.ConnectorName = doc.Info.Title ?? "DefaultConnectorName";
                        ConnectorProject.CurrentProject.Version = doc.Info.Version ?? "1.0";
                    }

                    // BasePath is copied as is, even when the document has none.
                    ConnectorProject.CurrentProject.BasePath = doc.BasePath;
                    // Only the first media type the document consumes is used as the project's
                    // content type.
                    string json1 = doc.Consumes.FirstOrDefault();
                    if (json1 != null)
                    {
                        ConnectorProject.CurrentProject.EntityHeaders.ContentType.Value = json1; // eg: application/json
                        // Runs only when a content type was set, passing the new header on to the
                        // project's children.
                        PropogateEntityHeaders(ConnectorProject.CurrentProject.Children, ConnectorProject.CurrentProject, false);
                    }

                    operationProgressInfo.AddLog(logLevel: OperationProgressSourceLevels.Information, message: "Open API specification imported");
                    // The delegate has no result to return, so it returns null.
                    return null;
                }, null, null, true, false);

                // The tree is rebuilt after Run returns, so it shows the project as the import
                // left it.
                UISupport.PopulateTreeViewWithProject(treeViewConnectorOverview, ConnectorProject.CurrentProject, true);
                // FirstOrDefault passes null when the tree has no model root node.
                ArrangeNodeChildren(treeViewConnectorOverview.Nodes.OfType<ModelTreeNodeRoot>().FirstOrDefault(), false);
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message, "Failed to import", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void DefineOperations_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Detects unsaved edits by comparing the project's current Base64 serialization with
            // the one stored at the last build.
            if (lastBuiltProject != GetCurrentProject().ToBase64String())
            {
                // Cancel is the default button, so pressing Enter keeps the form open rather than
                // dropping the changes.
                if (MessageBox.Show("Project has changed since last built. If you close this dialog those changes will be lost.\r\n" +
                    "To save changes, click 'Cancel' and press '" + buttonBuild.Text + "'",
                    "Save changes?", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
                {
                    // Cancelling the close event keeps the form open so the user can build first.
                    e.Cancel = true;
                }
            }
        }

        private void DefineOperations_Load(object sender, EventArgs e)
        {
            // Skipped in the designer, where the form is created without running the real program.
            if (!DesignMode)
            {
                using (var iconStream = typeof(DefineOperations).Assembly.GetManifestResourceStream("ElbeRix.Flow.Connector.Rest.Flow.ico"))
                {
                    // If the embedded icon resource is missing, the stream is null and the form
                    // keeps its default icon.
                    if (iconStream != null)
                    {
                        Icon = new Icon(iconStream);
                        ShowIcon = true;
                    }
                }
            }
        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // No is the default button, so pressing Enter does not wipe the project.
            if (MessageBox.Show("Do you want to remove everything and start a new project?", "New", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                return;
            }

            // The property grid is detached before the project is replaced, so it no longer shows
            // objects from the old project.
            amazingPropertyGrid1.PropertyGridAdapter = null;
            ConnectorProject.CurrentProject = new ConnectorProject();
            UISupport.PopulateTreeViewWithProject(treeViewConnectorOverview, ConnectorProject.CurrentProject, true);
            // Clearing TargetVersion resets the version setting for the new, empty project.
            TargetVersion = null;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Cut and copy clear each other, so at most one of cutNode and copyNode is set when
            // paste runs.
            cutNode = this.treeViewConnectorOverview.SelectedNode;
            copyNode = null;
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            copyNode = this.treeViewConnectorOverview.SelectedNode;
            cutNode = null;
        }

        /// <summary>
        /// Moves a cut operation or container to a new parent, or adds a clone of a copied model
        /// member or parameter. Each move or add changes both the project model and the tree nodes.
        /// </summary>
        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
            // The move is skipped when the target is the cut node itself, when nothing is
            // selected, or when the target is already the cut node's parent.
            if (cutNode != null 
                && treeViewConnectorOverview.SelectedNode != cutNode 
                && treeViewConnectorOverview.SelectedNode != null
                && cutNode.Parent != treeViewConnectorOverview.SelectedNode)
            {
                switch (cutNode)
                {
                    case OperationTreeNode opNode:
                        switch (treeViewConnectorOverview.SelectedNode)
                        {
                            case ContainerTreeNode containerNode:
                                // Operation Ids must be unique within one container, so a move
                                // that would repeat an Id is refused and cutNode is kept.
                                if (containerNode.Container.Operations.Any(o => o.Id == opNode.Operation.Id))
                                {
                                    MessageBox.Show("Cannot paste operation '" + opNode.Operation.Id + "' into '" + containerNode.Container.Name + "' since it already contains an operation with the same Id.", "Cannot paste", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return;
                                }
                                else
                                {
                                    // The operation is removed from whichever list owns it now,
                                    // its container or the project's root list, before it is added
                                    // to the target.
                                    if (opNode.Operation.Container != null)
                                    {
                                        opNode.Operation.Container.Operations.Remove(opNode.Operation);
                                    }
                                    else
                                    {
                                        opNode.Operation.RestProject.Operations.Remove(opNode.Operation);
                                    }
                                    opNode.Operation.Container = containerNode.Container;
                                    containerNode.Container.Operations.Add(opNode.Operation);
                                    // The existing tree node is moved rather than rebuilt, so its
                                    // child nodes come with it.
                                    cutNode.Parent.Nodes.Remove(cutNode);
                                    containerNode.Nodes.Add(cutNode);
                                }
                                break;

                            case ConnectorTreeNode connectorNode:
                                // The same Id check applies to the project's root operation list.
                                if (connectorNode.ConnectorProject.Operations.Any(o => o.Id == opNode.Operation.Id))
                                {
                                    MessageBox.Show("Cannot paste operation '" + opNode.Operation.Id + "' into 'root' since it already contains an operation with the same Id.", "Cannot paste", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return;
                                }
                                else
                                {
                                    if (opNode.Operation.Container != null)
                                    {
                                        opNode.Operation.Container.Operations.Remove(opNode.Operation);
                                    }
                                    // A null Container marks the operation as being at root level,
                                    // which FindOperationTreeNode relies on.
                                    opNode.Operation.Container = null;
                                    connectorNode.ConnectorProject.Operations.Add(opNode.Operation);
                                    cutNode.Parent.Nodes.Remove(cutNode);
                                    connectorNode.Nodes.Add(cutNode);
                                }
                                break;
                        }
                        break;

                    case ContainerTreeNode cutContainerNode:
                        switch (treeViewConnectorOverview.SelectedNode)
                        {
                            case ContainerTreeNode containerNode:
                                // A container cannot be moved into itself or into one of its own
                                // nested containers.
                                var ancestor = containerNode.Container;
                                // Walks up from the target container. For a cut container A and a
                                // target C inside B inside A, the walk goes C, B, A, stops at A,
                                // and the paste is refused.
                                while (ancestor != null && !ReferenceEquals(ancestor, cutContainerNode.Container))
                                {
                                    ancestor = ancestor.Container;
                                }
                                if (ancestor != null)
                                {
                                    MessageBox.Show("Cannot paste container '" + cutContainerNode.Container.Name + "' into one of its own containers.", "Cannot paste", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return;
                                }
                                // The container is taken out of its parent container's list, or
                                // out of the project's root list when it is top-level.
                                if (cutContainerNode.Container.Container != null)
                                {
                                    cutContainerNode.Container.Container.Containers.Remove(cutContainerNode.Container);
                                }
                                else
                                {
                                    cutContainerNode.Container.RestProject.Containers.Remove(cutContainerNode.Container);
                                }
                                containerNode.Container.Containers.Add(cutContainerNode.Container);
                                // The parent link is set after the container joins the target's
                                // list, which keeps the model's parent chain matching the tree.
                                cutContainerNode.Container.Container = containerNode.Container;
                                cutNode.Parent.Nodes.Remove(cutNode);
                                containerNode.Nodes.Add(cutNode);
                                break;

                            case ConnectorTreeNode connectorNode:
                                // Only a nested container needs removing from its parent here,
                                // because the guard above stops a paste onto the node's current
                                // parent.
                                if (cutContainerNode.Container.Container != null)
                                {
                                    cutContainerNode.Container.Container.Containers.Remove(cutContainerNode.Container);
                                }
                                connectorNode.ConnectorProject.Containers.Add(cutContainerNode.Container);
                                // A null parent marks the container as top-level.
                                cutContainerNode.Container.Container = null;
                                cutNode.Parent.Nodes.Remove(cutNode);
                                connectorNode.Nodes.Add(cutNode);
                                break;
                        }
                        break;
                }
            }

            // copy node
            if (copyNode != null)
            {
                // A copied model member pasted onto a model node is cloned and added only if the
                // model has no member with the same name.
                if (treeViewConnectorOverview.SelectedNode is ModelTreeNode n1 && copyNode is ModelParameterTreeNode n10)
                {
                    var cloned = n10.ModelParameter.Clone();
                    if (n1.Model.Members.All(m => m.Name != cloned.Name))
                    {
                        n1.Model.Members.Add(cloned);
                        // Reload updates the model node so it shows the added member.
                        n1.Reload();
                    }
                    else
                    {
                        MessageBox.Show("Model already contains member with the name '" + cloned.Name + "'", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    // Returning here skips the reset below, so copyNode stays set and the same
                    // member can be pasted again.
                    return;
                }

                // A copied member pasted onto another member node becomes a nested member of that
                // member, with the same name check.
                if (treeViewConnectorOverview.SelectedNode is ModelParameterTreeNode n2 && copyNode is ModelParameterTreeNode n11)
                {
                    var cloned = n11.ModelParameter.Clone();
                    if (n2.ModelParameter.Members.All(m => m.Name != cloned.Name))
                    {
                        n2.ModelParameter.Members.Add(cloned);
                        n2.UpdateChildNodes();
                    }
                    else
                    {
                        MessageBox.Show("Model already contains member with the name '" + cloned.Name + "'", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return;
                }

                // A copied parameter can be pasted onto an operation node or onto a parameter root
                // node; any other target leaves the copy unused.
                if (copyNode is ParameterTreeNode n3)
                {
                    var cloned = n3.Parameter.Clone();

                    Operation operation = null;
                    TreeNode targetNode = null;
                    switch (treeViewConnectorOverview.SelectedNode)
                    {
                        case OperationTreeNode opNode:
                            operation = opNode.Operation;
                            targetNode = opNode;
                            break;
                        case ParameterTreeNodeRoot prNode:
                            operation = prNode.Operation;
                            targetNode = prNode;
                            break;
                    }
                    if (operation == null || targetNode == null)
                    {
                        return;
                    }

                    // Parameter names must be unique across all of the operation's inputs.
                    if (operation.Input.AllParameters.All(m => m.Name != cloned.Name))
                    {
                        // The method is compared as an exact uppercase string. GET, DELETE and
                        // HEAD operations never take a body parameter.
                        if (cloned is BodyParameter && (operation.HttpMethod == "GET" || operation.HttpMethod == "DELETE" || operation.HttpMethod == "HEAD"))
                        {
                            MessageBox.Show("Cannot copy body parameter to an operation that uses method '" + operation.HttpMethod + "'", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        // An operation can have only one body parameter, and body and form
                        // parameters are never mixed.
                        if (cloned is BodyParameter && operation.Input.HasBodyParameters)
                        {
                            MessageBox.Show("Cannot copy body parameter to an operation that already has a body parameter", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        if (cloned is BodyParameter && operation.Input.HasFormParameters)
                        {
                            MessageBox.Show("Cannot copy body parameter to an operation that has form parameters", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        if (cloned is FormParameter && operation.Input.HasBodyParameters)
                        {
                            MessageBox.Show("Cannot copy form parameter to an operation that has a body parameter", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        // The clone is added to the model before the tree node is created for it.
                        operation.Input.AllParameters.Add(cloned);

                        // See if there is already a parameter root
                        var paramRoot = targetNode.Nodes.OfType<ParameterTreeNodeRoot>().FirstOrDefault();
                        if (paramRoot == null)
                        {
                            paramRoot = targetNode as ParameterTreeNodeRoot;
                        }
                        // If an operation has no parameter-root node yet, the parameter is added
                        // to the model but no tree node is created.
                        if (paramRoot != null)
                        {
                            paramRoot.Nodes.Add(new ParameterTreeNode(cloned));
                            // The root's property grid adapter is set up again so it includes the
                            // new parameter.
                            SetupAdapterForParameterRoot(paramRoot);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Operation already contains parameter with the name '" + cloned.Name + "'", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    // As with the model members, the early return keeps copyNode set for repeated
                    // pastes.
                    return;
                }
            }
            // Reached after a move, after a cut paste that matched no case, or after a copy paste
            // that matched no target; both pending nodes are cleared. An unmatched copy paste is
            // cleared too, although nothing was pasted.
            copyNode = null;
            cutNode = null;
            // The selected node's children are re-sorted after a move so the moved node takes its
            // place among its new siblings.
            ArrangeNodeChildren(treeViewConnectorOverview.SelectedNode, false);
        }
    }
}
