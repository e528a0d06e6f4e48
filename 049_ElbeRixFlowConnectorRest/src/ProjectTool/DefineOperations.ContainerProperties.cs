/*
 * Builds the custom editors that a reflecting property grid shows for a container node, and checks
 * a new OAuth2 scope for a missing or repeated name. When the grid asks for a property's control,
 * SetupContainerPropertyControl picks an editor by property name. Header properties get a shared
 * header editor plus a callback that asks, through AskCascadeHeaders, whether to push the headers
 * down to child containers. The Operations and Containers rows keep the tree's child nodes and the
 * container's model lists in step on every ADD or DELETE. The nested Refactoring type pairs a
 * description and an action with a breaking-change flag and a lazily checked applicability test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
using ElbeRix.Controls;
using ElbeRix.Framework.Xml;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.PropertyGrid.Editing;
using ElbeRix.Controls.TypeControls.SimpleTypes;
using ElbeRix.Framework;
using System.Reflection;
using ElbeRix.Flow.Connector.TaskAuthorization;
using NJsonSchema;
using System.Net.Http;


namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    public partial class DefineOperations : Form
    {

        #region ValidateReferesher
        /// <summary>
        /// Returns every problem found, so an empty list means the scope is acceptable. Both
        /// messages can appear together, for example when the name is empty and the list already
        /// holds an empty-named scope. Names are compared with ==, so the duplicate check is
        /// case-sensitive, and any entry with an equal name counts, including auth2Scope itself if
        /// it is in the list.
        /// </summary>
        internal static List<string> ValidateScope(OAuth2Scope auth2Scope, List<OAuth2Scope> list)
        {
            var errorList = new List<string>();
            if (string.IsNullOrEmpty(auth2Scope.Name))
            {
                errorList.Add("Please provide a name for scope");
            }
            if (list.Any(s => s.Name == auth2Scope.Name))
            {
                errorList.Add("Scope with that name already exists");
            }

            return errorList;
        }
        #endregion

        /// <summary>
        /// Sets beforeDisplayPropertyEventArgs.Control only for the property names matched below.
        /// Any other property leaves the event args unchanged, so the grid keeps whatever it would
        /// show by default.
        /// </summary>
        private void SetupContainerPropertyControl(ContainerTreeNode node, ITreeHttpHeaders httpHeadersTreeNode, ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs beforeDisplayPropertyEventArgs)
        {
            switch (beforeDisplayPropertyEventArgs.PropertyInfo.Name)
            {
                case "GeneralHeaders":
                    // Each header kind hands its setup helper a callback with the same shape. The
                    // callback asks whether to cascade and does nothing on Cancel, which gives
                    // null. Otherwise it passes the overwrite flag, the container's children and
                    // the container itself to the Propogate method for that header kind.
                    SetupEditGeneralHeadersControl(beforeDisplayPropertyEventArgs, () =>
                    {
                        bool? overwrite = AskCascadeHeaders("general");
                        if (overwrite.HasValue)
                        {
                            PropogateGeneralHeaders(node.Container.Children, node.Container, overwrite.Value);
                        }
                    }, httpHeadersTreeNode);
                    return;
                case "RequestHeaders":
                    SetupEditRequestHeadersControl(beforeDisplayPropertyEventArgs, () =>
                    {
                        bool? overwrite = AskCascadeHeaders("request");
                        if (overwrite.HasValue)
                        {
                            PropogateRequestHeaders(node.Container.Children, node.Container, overwrite.Value);
                        }
                    }, httpHeadersTreeNode);
                    return;
                case "EntityHeaders":
                    SetupEditEntityHeadersControl(beforeDisplayPropertyEventArgs, () =>
                    {
                        bool? overwrite = AskCascadeHeaders("entity");
                        if (overwrite.HasValue)
                        {
                            PropogateEntityHeaders(node.Container.Children, node.Container, overwrite.Value);
                        }
                    }, httpHeadersTreeNode);
                    return;
                case "ResponseHeaders":
                    SetupEditResponseHeadersControl(beforeDisplayPropertyEventArgs, () =>
                    {
                        bool? overwrite = AskCascadeHeaders("response");
                        if (overwrite.HasValue)
                        {
                            PropogateResponseHeaders(node.Container.Children, node.Container, overwrite.Value);
                        }
                    }, httpHeadersTreeNode);
                    return;
                case "Operations":
                    {
                        Panel rowPanel = ReusableControls.GetRowPanel();
                        TextOnlyButton addButton = ReusableControls.GetEditButton();
                        TextOnlyButton deleteButton = ReusableControls.GetEditButton();
                        Label leftLabel = ReusableControls.GetLeftLabel(addButton);
                        // The plural "s" is added only for counts above one: 0 gives "0 operation
                        // specified", 1 gives "1 operation specified" and 3 gives "3 operations
                        // specified".
                        leftLabel.Text = string.Format("{0} operation{1} specified", node.Container.Operations.Count, node.Container.Operations.Count > 1 ? "s" : "");
                        addButton.Text = "ADD";
                        addButton.Click += (o, eventArgs) => AddNewOperation(node, node.Container);
                        rowPanel.Controls.Add(leftLabel);
                        rowPanel.Controls.Add(addButton);
                        deleteButton.Text = "DELETE";
                        // DELETE is disabled while the list is empty, so the selection form is
                        // never opened with an empty array from this button.
                        deleteButton.Enabled = node.Container.Operations.Any();
                        deleteButton.Click += (o, eventArgs) =>
                        {
                            // A null result means the user picked nothing, and the tree and model
                            // are left unchanged.
                            Operation removedItem = UISupport.ShowSelectItemForm<Operation>(node.Container.Operations.ToArray(), "Select which operation to delete");
                            if (removedItem != null)
                            {
                                // Relies on the tree holding exactly one OperationTreeNode for
                                // each operation in the list; First throws if no node wraps the
                                // selected operation.
                                OperationTreeNode operationNode = node.Nodes.OfType<OperationTreeNode>().First(treeNode => treeNode.Operation == removedItem);
                                node.Nodes.Remove(operationNode);
                                // The tree node and the model entry are both removed before the
                                // label and button refresh, so the new count reflects the
                                // deletion.
                                node.Container.Operations.Remove(removedItem);
                                deleteButton.Enabled = node.Container.Operations.Any();
                                leftLabel.Text = string.Format("{0} operation{1} specified", node.Container.Operations.Count, node.Container.Operations.Count > 1 ? "s" : "");
                            }
                        };
                        rowPanel.Controls.Add(deleteButton);
                        beforeDisplayPropertyEventArgs.Control = rowPanel;
                        return;
                    }
                case "Containers":
                    {
                        Panel rowPanel = ReusableControls.GetRowPanel();
                        TextOnlyButton addButton = ReusableControls.GetEditButton();
                        TextOnlyButton deleteButton = ReusableControls.GetEditButton();
                        Label leftLabel = ReusableControls.GetLeftLabel(addButton);
                        leftLabel.Text = string.Format("{0} container{1} in container", node.Container.Containers.Count, node.Container.Containers.Count > 1 ? "s" : "");
                        addButton.Text = "ADD";
                        addButton.Click += (o, eventArgs) =>
                        {
                            // After the new container is added, the label and DELETE state are
                            // refreshed from the updated list, for example enabling DELETE when
                            // the first container appears.
                            AddNewContainer(node, node.Container, node.Container.Containers);
                            leftLabel.Text = string.Format("{0} container{1} in container", node.Container.Containers.Count, node.Container.Containers.Count > 1 ? "s" : "");
                            deleteButton.Enabled = node.Container.Containers.Any();
                        };
                        rowPanel.Controls.Add(leftLabel);
                        rowPanel.Controls.Add(addButton);
                        deleteButton.Text = "DELETE";
                        deleteButton.Enabled = node.Container.Containers.Any();
                        deleteButton.Click += (o, eventArgs) =>
                        {
                            OperationContainer removedItem = UISupport.ShowSelectItemForm<OperationContainer>(node.Container.Containers.ToArray(), "Select which container to delete");
                            if (removedItem != null)
                            {
                                // The same one-to-one match between ContainerTreeNode children and
                                // the Containers list is required here, or First throws.
                                ContainerTreeNode containerNode = node.Nodes.OfType<ContainerTreeNode>().First(treeNode => treeNode.Container == removedItem);
                                node.Nodes.Remove(containerNode);
                                node.Container.Containers.Remove(removedItem);
                                leftLabel.Text = string.Format("{0} container{1} in container", node.Container.Containers.Count, node.Container.Containers.Count > 1 ? "s" : "");
                                deleteButton.Enabled = node.Container.Containers.Any();
                            }
                        };
                        rowPanel.Controls.Add(deleteButton);
                        beforeDisplayPropertyEventArgs.Control = rowPanel;
                        return;
                    }
                case "RequiredOperations":
                    {
                        Panel rowPanel = ReusableControls.GetRowPanel();
                        Label label = ReusableControls.GetLeftLabel();
                        // Joins the required operations with commas and no spaces, using
                        // DisplayName unless it is null, empty or whitespace, in which case Id is
                        // used. For example, "Login" plus an operation with a blank name and Id
                        // "op2" gives "Login,op2".
                        label.Text = string.Join(",", node.Container.RequiredOperations.Select(op => string.IsNullOrWhiteSpace(op.DisplayName) ? op.Id : op.DisplayName));
                        TextOnlyButton editButton = ReusableControls.GetEditButton();
                        editButton.Click += (o, args) =>
                        {
                            SetupRequiredOperations setupForm = new SetupRequiredOperations(node.Container);
                            // ShowDialog blocks until the form closes, so the label below is
                            // rebuilt only after the dialog may have changed RequiredOperations.
                            setupForm.ShowDialog();
                            label.Text = string.Join(",", node.Container.RequiredOperations.Select(op => string.IsNullOrWhiteSpace(op.DisplayName) ? op.Id : op.DisplayName));
                        };
                        rowPanel.Controls.Add(label);
                        rowPanel.Controls.Add(editButton);
                        beforeDisplayPropertyEventArgs.Control = rowPanel;
                        // Ends the switch just as the return statements in the other cases do,
                        // because nothing follows it in the method.
                        break;
                    }
            }
        }

        /// <summary>
        /// Gives three answers: Yes returns true (overwrite values already set in children), No
        /// returns false, and Cancel shows a warning and returns null so that callers skip
        /// propagation. headerKind must be non-empty because its first character is indexed.
        /// </summary>
        private bool? AskCascadeHeaders(string headerKind)
        {
            string question = string.Format("Newly added {0} headers will be set on children of this container. Do you also want to overwrite values of any headers in children? (any values set in children will be overwritten)?", headerKind);
            DialogResult result = MessageBox.Show(this, question, "Cascade updates?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (result == DialogResult.Cancel)
            {
                // Upper-cases only the first letter for the warning text, so "general" becomes
                // "General".
                string capitalizedKind = char.ToUpperInvariant(headerKind[0]) + headerKind.Substring(1);
                MessageBox.Show(this, string.Format("{0} headers has been added on connector level, but not populated to children, so they will have no effect.", capitalizedKind), "Children not updated", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }
            return result == DialogResult.Yes;
        }

        /// <summary>
        /// Plain holder for a candidate change, with its human-readable description, the action
        /// that applies it and whether it breaks existing behaviour.
        /// </summary>
        internal class Refactoring
        {
            public string Description { get; set; }

            public Action Action { get; set; }

            public bool BreakingChange { get; set; }

            /// <summary>
            /// A delegate rather than a stored flag, so applicability is worked out each time it is
            /// invoked.
            /// </summary>
            public Func<bool> IsApplicable { get; set; }
        }
    }
}
