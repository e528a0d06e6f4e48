/*
 * Builds the custom editor rows that the form's property grid shows for a selected operation or
 * operation container. The grid adapter raises BeforeDisplayProperty for each property, and the
 * handlers match on the property name to supply a replacement control, a nested sub-adapter, or
 * both. Edits are written straight into selectedOperation or into the header set of a tree node.
 * After a modal dialog closes, the grid is redrawn either by re-running the tree's AfterSelect
 * handler or by reassigning the grid's adapter. Containers get an adapter that hides every public
 * OperationContainer property except Name, Description and a fixed list of re-exposed ones.
 */
using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.Utilities;
using ElbeRix.Controls.White;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Connector.Rest.Configuration.Headers;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
using ElbeRix.Flow.Connector.TaskAuthorization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Controls.TypeControls.SimpleTypes;
using ElbeRix.Flow.Connector.Rest.Client;
using ElbeRix.Flow.Connector.Rest.Client.Attachments;
using ElbeRix.XmrConnector.Shared;
using ElbeRix.Flow.Connector.ValueTypeDefinition;
using System.IO;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    public partial class DefineOperations : Form
    {
        #region BeforeDisplayPropertyOperation
        /// <summary>
        /// The checks are independent ifs, so each property name is handled by exactly one branch.
        /// Setting Control replaces the row's editor, and setting SubAdapter adds nested child
        /// rows. Every branch reads the selectedOperation field, so it must refer to the operation
        /// the grid is showing.
        /// </summary>
        private void AdapterOnBeforeDisplayPropertyOperation(object sender, ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs beforeDisplayPropertyEventArgs)
        {
            if (beforeDisplayPropertyEventArgs.PropertyInfo.Name == "Input")
            {
                // Input gets its own sorted adapter, so its properties appear as child rows, and
                // the inner handler only intercepts AllParameters.
                var adapter = new SortedReflectingPropertyGridAdapter(selectedOperation.Input);
                adapter.BeforeDisplayProperty += (o, args) =>
                {
                    if (args.PropertyInfo.Name == "AllParameters")
                    {
                        // The parameters sub-adapter binds to the first ParameterTreeNodeRoot
                        // under the selected tree node; LINQ First throws if that node has no such
                        // child. Its change callback does nothing.
                        var par = new ParametersAdapter(selectedOperation.Input.AllParameters, treeViewConnectorOverview.SelectedNode.Nodes.OfType<ParameterTreeNodeRoot>().First(), () => { });
                        var panel = ReusableControls.GetRowPanel();
                        var buttonedDit = ReusableControls.GetEditButton();
                        buttonedDit.Text = "NEW";
                        panel.Controls.Add(buttonedDit);
                        args.Control = panel;
                        args.SubAdapter = par;
                    }
                };

                beforeDisplayPropertyEventArgs.SubAdapter = adapter;
            }

            if (beforeDisplayPropertyEventArgs.PropertyInfo.Name == "Resource")
            {
                var panel = ReusableControls.GetRowPanel();
                var resourceTextBox = new TextBoxContainer();
                resourceTextBox.TextBox.Text = selectedOperation.Resource;
                resourceTextBox.Dock = DockStyle.Fill;
                // Each keystroke writes Resource straight to the operation and then refreshes URL
                // parameters for the selected node; the as-cast passes null when that node is not
                // an OperationTreeNode.
                resourceTextBox.TextBox.TextChanged += (o, args) =>
                {
                    selectedOperation.Resource = resourceTextBox.TextBox.Text;
                    RefreshUrlParameters(treeViewConnectorOverview.SelectedNode as OperationTreeNode);
                };

                var absoluteUrlCheckBox = new CheckBox() { Text = "Absolute path", Checked = selectedOperation.AbsoultePath };
                absoluteUrlCheckBox.CheckedChanged += (o, args) =>
                {
                    selectedOperation.AbsoultePath = absoluteUrlCheckBox.Checked;
                };
                // The fixed 100-pixel width and right docking give the checkbox a strip at the
                // edge. WinForms docks in reverse z-order, so adding the Fill text box first
                // leaves it the remaining width.
                absoluteUrlCheckBox.Width = 100;
                absoluteUrlCheckBox.ForeColor = System.Drawing.Color.Gray;
                absoluteUrlCheckBox.Dock = DockStyle.Right;
                panel.Controls.Add(resourceTextBox);
                panel.Controls.Add(absoluteUrlCheckBox);

                beforeDisplayPropertyEventArgs.Control = panel;
            }

            // The dropdown is used only when the operation lists at least one allowed content
            // type; otherwise this branch sets no control.
            if (beforeDisplayPropertyEventArgs.PropertyInfo.Name == "ContentType" && selectedOperation.AllowedContentTypes != null && selectedOperation.AllowedContentTypes.Any())
            {
                // Each allowed type becomes an item whose value and display text are the same
                // string.
                var items = new List<string>(selectedOperation.AllowedContentTypes).Select(m => new EnumItem() { Value = m, DisplayValue = m }).ToList();
                // The selection callback ignores the scriptValue flag and stores the chosen
                // value's string as the ContentType.
                var control = new EnumControl(items,
                    (object value, bool scriptValue) =>
                    {
                        selectedOperation.ContentType = value.ToString();
                    }) { Dock = DockStyle.Fill };

                // A stored ContentType is reselected only on an exact string match. For example,
                // allowed ["application/json", "text/xml"] with "text/plain" stored, or nothing
                // stored, shows index 0.
                if (!string.IsNullOrEmpty(selectedOperation.ContentType))
                {
                    var selectedItem = items.FirstOrDefault(i => i.Value.ToString() == selectedOperation.ContentType);
                    if (selectedItem != null)
                        control.SelectedItem = selectedItem;
                    else
                        control.SelectedIndex = 0;
                }
                else
                {
                    control.SelectedIndex = 0;
                }

                beforeDisplayPropertyEventArgs.Control = control;

            }

            // The four header rows share builders with the container grid; here they get no
            // callback and resolve headers from the tree's selected node.
            if (beforeDisplayPropertyEventArgs.PropertyInfo.Name == "GeneralHeaders")
            {
                SetupEditGeneralHeadersControl(beforeDisplayPropertyEventArgs, null);
            }

            if (beforeDisplayPropertyEventArgs.PropertyInfo.Name == "RequestHeaders")
            {
                SetupEditRequestHeadersControl(beforeDisplayPropertyEventArgs, null);
            }

            if (beforeDisplayPropertyEventArgs.PropertyInfo.Name == "EntityHeaders")
            {
                SetupEditEntityHeadersControl(beforeDisplayPropertyEventArgs, null);
            }

            if (beforeDisplayPropertyEventArgs.PropertyInfo.Name == "ResponseHeaders")
            {
                SetupEditResponseHeadersControl(beforeDisplayPropertyEventArgs, null);
            }

            if (beforeDisplayPropertyEventArgs.PropertyInfo.Name == "AuthorizationConfigurations")
            {
                SetupEditSecuritySchemesControl(beforeDisplayPropertyEventArgs);
            }

            if (beforeDisplayPropertyEventArgs.PropertyInfo.Name == "RequiredOperations")
            {
                var panel = ReusableControls.GetRowPanel();
                var label = ReusableControls.GetLeftLabel();
                // The label lists required operations, inherited ones included, comma-joined,
                // using DisplayName or Id when the display name is blank. For example, ops
                // {DisplayName "Login"} and {Id "op2", DisplayName ""} give "Login,op2".
                label.Text = string.Join(",", selectedOperation.RequiredOperationsIncludingInherited.Select(op=> string.IsNullOrWhiteSpace(op.DisplayName) ? op.Id : op.DisplayName));
                var editButton = ReusableControls.GetEditButton();
                editButton.Click += (o, args) =>
                {
                    // ShowDialog blocks until the dialog closes, so the label is rebuilt only
                    // after its edits to selectedOperation are done.
                    var form = new SetupRequiredOperations(selectedOperation);
                    form.ShowDialog();
                    label.Text = string.Join(",", selectedOperation.RequiredOperations.Select(op => string.IsNullOrWhiteSpace(op.DisplayName) ? op.Id : op.DisplayName));
                };
                panel.Controls.Add(label);
                panel.Controls.Add(editButton);
                beforeDisplayPropertyEventArgs.Control = panel;
            }
        }

        /// <summary>
        /// The operation is captured in op, so the adapter and button keep editing that operation
        /// even if selectedOperation changes later. The adapter's callback reassigns the grid's
        /// current adapter to itself, which this code uses to make the grid rebuild its rows.
        /// </summary>
        private void SetupEditSecuritySchemesControl(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs args)
        {
            var op = selectedOperation;
            var adapter = new SecuritySchemeAdapter(op, () =>
            {
                amazingPropertyGrid1.PropertyGridAdapter = amazingPropertyGrid1.PropertyGridAdapter;
            });

            var panel = ReusableControls.GetRowPanel();

            var button = ReusableControls.GetEditButton();
            button.Text = "ADD";
            button.Click += (o, eventArgs) =>
            {
                // With no project-level schemes, the user is told to define one and nothing
                // changes.
                if (ConnectorProject.CurrentProject.AuthorizationSchemes.Count == 0)
                {
                    MessageBox.Show("There are no authorization schemes defined. Define one first", "Nothing to add", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // The picker offers only project schemes that no existing configuration of this
                // operation already references, compared with Equals; a null result is treated as
                // no selection.
                var newScheme = UISupport.ShowSelectItemForm(ConnectorProject.CurrentProject.AuthorizationSchemes.Where(s => op.AuthorizationConfigurations.All(ops => !Equals(ops.OperationSecurityDefinition, s))), "Select scheme");
                if (newScheme != null)
                {
                    // The duplicate check is repeated against the configurations after the pick,
                    // and it stops with a message instead of adding a second entry for the same
                    // scheme.
                    if (op.AuthorizationConfigurations.Any(os => Equals(os.OperationSecurityDefinition, newScheme)))
                    {
                        MessageBox.Show("Operation '" + op.DisplayName + "' already has that scheme");
                        return;
                    }

                    // OAuth2 schemes get an OAuth configuration whose ApplicableScopes start as
                    // the scheme's Scopes; every other scheme gets a plain configuration.
                    var scheme = newScheme as OAuth2AuthorizationDefinition;

                    if (scheme != null)
                    {
                        op.AuthorizationConfigurations.Add(new OAuthOperationSecurityConfiguration() { OperationSecurityDefinition = newScheme, ApplicableScopes = scheme.Scopes });
                    }
                    else
                    {
                        op.AuthorizationConfigurations.Add(new OperationSecurityConfiguration() { OperationSecurityDefinition = newScheme });
                    }
                    // The new configuration is added before the adapter is reassigned, so the
                    // rebuilt rows include it.
                    amazingPropertyGrid1.PropertyGridAdapter = amazingPropertyGrid1.PropertyGridAdapter;
                }
            };

            panel.Controls.Add(button);
            args.Control = panel;
            args.SubAdapter = adapter;
        }

        /// <summary>
        /// Shared by the operation and container grids. Without an explicit node, it casts the
        /// selected tree node, and that explicit cast throws if the node does not implement
        /// ITreeHttpHeaders. A null node returns early, leaving the row's Control unset.
        /// </summary>
        private void SetupEditEntityHeadersControl(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs beforeDisplayPropertyEventArgs, Action callback, ITreeHttpHeaders httpHeadersTreeNode = null)
        {
            if (httpHeadersTreeNode == null)
                httpHeadersTreeNode = (ITreeHttpHeaders)treeViewConnectorOverview.SelectedNode;

            if (httpHeadersTreeNode == null)
                return;

            IHttpHeaders httpHeaders = httpHeadersTreeNode.HttpHeaders;

            var panel = ReusableControls.GetRowPanel();
            var editButton = ReusableControls.GetEditButton();
            var label = ReusableControls.GetLeftLabel(editButton);
            var input = httpHeaders.EntityHeaders.RequestedToBeIncludedInInput.ToList();
            
            // The label shows the count, or "None" when empty; for example, three requested entity
            // headers give "3 specified for input".
            label.Text = (input.Any() ? input.Count.ToString() : "None") + " specified for input" ;

            editButton.Click += (o, args) =>
            {
                // The dialog edits the header set in place. Afterwards AfterSelect is re-run for
                // the current node to rebuild the grid, and the callback runs last.
                new ManageParameters(httpHeaders, ParameterEditMode.EntityHeader) { Icon = Icon, StartPosition = FormStartPosition.CenterParent, Text = "Entity headers" }.ShowDialog(this);
                treeViewConnectorOverview_AfterSelect(treeViewConnectorOverview, new TreeViewEventArgs(treeViewConnectorOverview.SelectedNode));
                callback?.Invoke();
            };
            panel.Controls.Add(label);
            panel.Controls.Add(editButton);
            beforeDisplayPropertyEventArgs.Control = panel;

        }

        private void SetupEditResponseHeadersControl(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs beforeDisplayPropertyEventArgs, Action callback, ITreeHttpHeaders httpHeadersTreeNode = null)
        {
            if (httpHeadersTreeNode == null)
                httpHeadersTreeNode = (ITreeHttpHeaders)treeViewConnectorOverview.SelectedNode;

            if (httpHeadersTreeNode == null)
                return;

            IHttpHeaders httpHeaders = httpHeadersTreeNode.HttpHeaders;

            var panel = ReusableControls.GetRowPanel();
            var editButton = ReusableControls.GetEditButton();
            var label = ReusableControls.GetLeftLabel(editButton);
            // Only output-bound response headers are counted, since response headers feed the
            // operation's output; the sequence is enumerated once for Any and again for Count.
            label.Text = (httpHeaders.ResponseHeaders.RequestedToBeIncludedInOutput.Any() ? httpHeaders.ResponseHeaders.RequestedToBeIncludedInOutput.Count().ToString() : "None") + " specified for output";
            editButton.Click += (o, args) =>
            {

                // Unlike the entity and general header rows, this one runs the callback before
                // re-running AfterSelect.
                new ManageParameters(httpHeaders, ParameterEditMode.ResponseHeader) { Icon = Icon, StartPosition = FormStartPosition.CenterParent, Text = "Response headers" }.ShowDialog(this);
                callback?.Invoke();
                treeViewConnectorOverview_AfterSelect(treeViewConnectorOverview, new TreeViewEventArgs(treeViewConnectorOverview.SelectedNode));

            };
            panel.Controls.Add(label);
            panel.Controls.Add(editButton);
            beforeDisplayPropertyEventArgs.Control = panel;
        }

        /// <summary>
        /// Same pattern as the other header rows, for request headers counted toward input; the
        /// callback runs before the grid refresh.
        /// </summary>
        private void SetupEditRequestHeadersControl(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs beforeDisplayPropertyEventArgs, Action callback, ITreeHttpHeaders httpHeadersTreeNode = null)
        {
            if (httpHeadersTreeNode == null)
                httpHeadersTreeNode = (ITreeHttpHeaders)treeViewConnectorOverview.SelectedNode;

            if (httpHeadersTreeNode == null)
                return;

            var httpHeaders = httpHeadersTreeNode.HttpHeaders;

            var panel = ReusableControls.GetRowPanel();
            var editButton = ReusableControls.GetEditButton();
            var label = ReusableControls.GetLeftLabel(editButton);
            var input = httpHeaders.RequestHeaders.RequestedToBeIncludedInInput.ToList();
            label.Text = (input.Any() ? input.Count.ToString() : "None") + " specified for input";
            editButton.Click += (o, args) =>
            {

                new ManageParameters(httpHeaders, ParameterEditMode.RequestHeader) { Icon = Icon, StartPosition = FormStartPosition.CenterParent, Text = "Request headers" }.ShowDialog(this);
                callback?.Invoke();
                treeViewConnectorOverview_AfterSelect(treeViewConnectorOverview, new TreeViewEventArgs(treeViewConnectorOverview.SelectedNode));
            };
            panel.Controls.Add(label);
            panel.Controls.Add(editButton);
            beforeDisplayPropertyEventArgs.Control = panel;

        }

        /// <summary>
        /// General headers can feed both input and output, so the label reports both counts. For
        /// example, two input and zero output give "2 specified for input. None specified for
        /// output".
        /// </summary>
        private void SetupEditGeneralHeadersControl(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs beforeDisplayPropertyEventArgs, Action callback, ITreeHttpHeaders httpHeadersTreeNode = null)
        {
            if (httpHeadersTreeNode == null)
                httpHeadersTreeNode = (ITreeHttpHeaders)treeViewConnectorOverview.SelectedNode;

            if (httpHeadersTreeNode == null)
                return;
            var panel = ReusableControls.GetRowPanel();
            var editButton = ReusableControls.GetEditButton();
            var label = ReusableControls.GetLeftLabel(editButton);
            var input = httpHeadersTreeNode.HttpHeaders.GeneralHeaders.RequestedToBeIncludedInInput.ToList();
            var output = httpHeadersTreeNode.HttpHeaders.GeneralHeaders.RequestedToBeIncludedInOutput.ToList();
            label.Text = (input.Any() ? input.Count.ToString() : "None") + " specified for input. ";
            label.Text += (output.Any() ? output.Count.ToString() : "None") + " specified for output";
            editButton.Click += (o, args) =>
            {

                // HttpHeaders is read from the node when the button is clicked, not when the row
                // is built.
                new ManageParameters(httpHeadersTreeNode.HttpHeaders, ParameterEditMode.GeneralHeader) { Icon = Icon, StartPosition = FormStartPosition.CenterParent, Text = "General headers" }.ShowDialog(this);
                treeViewConnectorOverview_AfterSelect(treeViewConnectorOverview, new TreeViewEventArgs(treeViewConnectorOverview.SelectedNode));
                callback?.Invoke();

            };
            panel.Controls.Add(label);
            panel.Controls.Add(editButton);

            beforeDisplayPropertyEventArgs.Control = panel;
        }
        #endregion

        /// <summary>
        /// Static and independent of form state. The ignore list starts with every public instance
        /// property declared on or inherited by OperationContainer, and then only Name and
        /// Description are re-exposed. Properties found only on a subclass of the container are not
        /// in that list.
        /// </summary>
        private static SortedReflectingPropertyGridAdapter GetAdapterForOperationContainer(OperationContainer container)
        {
            var operationContainerAdapter = new SortedReflectingPropertyGridAdapter(container);
            var type = typeof(OperationContainer);
            foreach (var prop in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                operationContainerAdapter.IgnoreProperties.Add(prop);
            }
            operationContainerAdapter.IgnoreProperties.Remove(type.GetProperty("Name"));
            operationContainerAdapter.IgnoreProperties.Remove(type.GetProperty("Description"));
            return operationContainerAdapter;
        }

        /// <summary>
        /// Starts from the Name/Description-only adapter, re-exposes eight more OperationContainer
        /// properties, and ranks Name before Description using the comparer's sort order.
        /// </summary>
        private void SetupAdapterForSelectedContainer(ContainerTreeNode node)
        {
            var operationContainerAdapter = GetAdapterForOperationContainer(node.Container);

            operationContainerAdapter.NameComparer = new SortOrderComparer() { SortOrder = new List<string>() { "Name", "Description" } };

            var type = typeof(OperationContainer);

            operationContainerAdapter.IgnoreProperties.Remove(type.GetProperty("GeneralHeaders"));
            operationContainerAdapter.IgnoreProperties.Remove(type.GetProperty("RequestHeaders"));
            operationContainerAdapter.IgnoreProperties.Remove(type.GetProperty("EntityHeaders"));
            operationContainerAdapter.IgnoreProperties.Remove(type.GetProperty("ResponseHeaders"));
            operationContainerAdapter.IgnoreProperties.Remove(type.GetProperty("Operations"));
            operationContainerAdapter.IgnoreProperties.Remove(type.GetProperty("Containers"));
            operationContainerAdapter.IgnoreProperties.Remove(type.GetProperty("Path"));
            operationContainerAdapter.IgnoreProperties.Remove(type.GetProperty("RequiredOperations"));

            // The selected node is cast and captured once, when the adapter is built. Header rows
            // created later keep editing this container's headers, and the explicit cast throws if
            // the node does not implement ITreeHttpHeaders.
            var httpHeadersTreeNode = (ITreeHttpHeaders)treeViewConnectorOverview.SelectedNode;
            // Only the four header properties get custom rows; Operations, Containers, Path and
            // RequiredOperations keep the adapter's default display.
            operationContainerAdapter.BeforeDisplayProperty += (o, args) =>
            {
                if (args.PropertyInfo.Name == "GeneralHeaders")
                {
                    SetupEditGeneralHeadersControl(args, null, httpHeadersTreeNode);
                }

                if (args.PropertyInfo.Name == "RequestHeaders")
                {
                    SetupEditRequestHeadersControl(args, null, httpHeadersTreeNode);
                }

                if (args.PropertyInfo.Name == "EntityHeaders")
                {
                    SetupEditEntityHeadersControl(args, null, httpHeadersTreeNode);
                }

                if (args.PropertyInfo.Name == "ResponseHeaders")
                {
                    SetupEditResponseHeadersControl(args, null, httpHeadersTreeNode);
                }
            };

            // Assigning the adapter is what shows the container's rows. BeforeDisplayProperty is
            // subscribed beforehand, so its handlers are in place when the rows are built.
            amazingPropertyGrid1.PropertyGridAdapter = operationContainerAdapter;
        }
    }
}
