/*
 * Shows a dialog for editing the C# body of one computed parameter, with a tree of values the code
 * may use and a Scintilla editor beside it. The constructor fills the tree with input and global
 * parameters, then GetCode adds the results of required operations and writes the body into the
 * editor inside a fixed frame. ScintillaOnKeyDown keeps keystrokes out of that frame. Dragging a
 * tree node onto the editor inserts a code reference for it. SetCode copies only the text between
 * the frame markers back into the parameter; it runs on OK and before every test compile.
 */
namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    using ElbeRix.Flow.ApiConnector.Compiler;
    using ElbeRix.Flow.Connector.Rest.CodeGen;
    using ElbeRix.Flow.Connector.Rest.Configuration;
    using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
    using ScintillaNET;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    public partial class ComputedParameterEditor : Form
    {
        /// <summary>
        /// Tree leaf for a fixed member of an operation result, such as the status code or a custom
        /// header, that has no output parameter object of its own.
        /// </summary>
        private class GenericOutputNode : TreeNode
        {
            public GenericOutputNode(global::ElbeRix.Flow.Connector.Rest.Configuration.Operation operation, string text, string code)
            {
                this.ImageIndex = 4;
                this.SelectedImageIndex = 4;
                this.Text = text;
                // For example, CodeOutputName "Op1" and code "ReasonPhrase" give
                // "Op1.ReasonPhrase"; the drop handler inserts this text unchanged.
                this.CodeRef = operation.CodeOutputName + "." + code;
            }

            public string CodeRef { get; private set; }
        }

        private readonly global::ElbeRix.Flow.Connector.Rest.Configuration.ConnectorProject project;
        /// <summary>
        /// Null when the parameter belongs to a container rather than an operation; GetCode then
        /// builds its tree and signature from container instead.
        /// </summary>
        private readonly global::ElbeRix.Flow.Connector.Rest.Configuration.Operation operationOrNull;
        private readonly global::ElbeRix.Flow.Connector.Rest.Configuration.OperationContainer container;
        private readonly global::ElbeRix.Flow.Connector.Rest.Configuration.Parameter parameter;
        private readonly Scintilla scintilla;

        public ComputedParameterEditor(
                    ConnectorProject project,
                    Operation operation,
                    OperationContainer container,
                    Parameter parameter)
        {
            this.InitializeComponent();

            UISupport.SetupTreeView(this.treeView1);

            this.project = project;
            this.operationOrNull = operation;
            this.container = container;
            this.parameter = parameter;

            if (this.operationOrNull != null)
            {
                var parametersNode = new ParameterTreeNodeRoot(this.operationOrNull);

                // The parameter being edited and all computed parameters are left out, so its code
                // can only refer to plain inputs.
                foreach (var p in operation.Input.AllParameters
                    .Where(qp => qp != parameter && qp.ParameterType != ParameterType.Computed))
                {
                    var n = new ParameterTreeNode(p);
                    // The key is turned into a valid identifier because the drop handler inserts
                    // it into the C# code as a bare name.
                    n.ParameterKey = ConnectorProject.GetValidIdentifier(p.Name);
                    parametersNode.Nodes.Add(n);
                }

                this.treeView1.Nodes.Add(parametersNode);
                parametersNode.Expand();
            }

            var globalParametersNode = new GlobalParameterTreeNodeRoot(project);

            // Only configuration parameters are listed, and the dictionary key is used as the
            // name, so a drop inserts "Global." plus that key.
            foreach (var p in project.Parameters.Where(v => v.Value is ConfigurationParameter))
            {
                var n = new ParameterTreeNode(p.Value);
                n.ParameterKey = p.Key;
                n.Text = n.Text + " (Global." + p.Key + ")";
                globalParametersNode.Nodes.Add(n);
            }

            this.treeView1.Nodes.Add(globalParametersNode);
            globalParametersNode.Expand();

            this.scintilla = UISupport.GetCSScintilla();

            this.panelScintilla.Controls.Add(this.scintilla);

            this.scintilla.AllowDrop = true;
            this.scintilla.DragOver += this.treeViewConnectorOverview_DragOver;
            this.scintilla.DragDrop += this.treeViewConnectorOverview_DragDrop;

            this.scintilla.KeyDown += ScintillaOnKeyDown;

            // Runs last, because it writes into the Scintilla control created just above and adds
            // more root nodes after the parameter roots.
            this.GetCode();
        }

        private void GetCode()
        {
            // A missing code object is created with a new unique identifier, so an existing
            // identifier is never replaced.
            if (this.parameter.ComputedParameterCode == null)
            {
                this.parameter.ComputedParameterCode = new ComputedParameterCode()
                {
                    Identifier = "ComputedParameter_" + Guid.NewGuid().ToString("N")
                };
            }

            if (this.operationOrNull != null)
            {
                // Each required operation gets one root node holding its status code, reason
                // phrase, all headers, its non-header output parameters and its custom header
                // groups.
                foreach (var rop in this.operationOrNull.RequiredOperationsIncludingInherited)
                {
                    var opNode = new OutputParameterTreeNodeRoot(rop.Output);

                    var statusnode = new GenericOutputNode(rop, "HttpStatusCode (integer)", "HttpStatusCode");
                    opNode.Nodes.Add(statusnode);

                    var reasonnode = new GenericOutputNode(rop, "ReasonPhrase", "ReasonPhrase");
                    opNode.Nodes.Add(reasonnode);

                    var headernode = new GenericOutputNode(rop, "AllHeaders", "AllHeaders");
                    opNode.Nodes.Add(headernode);

                    foreach (var opp in rop.Output.OutputParameters)
                    {
                        if (opp.OutputParameterType != OutputParameterType.Header)
                        {
                            var n = new OutputParameterTreeNode(opp);
                            // The Tag keeps the operation so the drop handler can prefix the
                            // reference with the operation's CodeOutputName.
                            n.Text = opp.VariableName + (!string.IsNullOrWhiteSpace(opp.DisplayName) ? " (" + opp.DisplayName + ")" : "");
                            n.Tag = rop;

                            if (opp.OutputParameterType == OutputParameterType.Object)
                            {
                                var m = new ModelTreeNode(opp.Model, true, true);
                                // Object outputs also show the fields of their model, taken from a
                                // temporary ModelTreeNode, so single fields can be dragged.
                                n.Nodes.AddRange(m.Nodes.OfType<ModelParameterTreeNode>().ToArray());
                            }

                            opNode.Nodes.Add(n);
                        }
                    }

                    // Names already used in this operation; a repeated group name gets the
                    // priority appended, so two groups named "Headers" where the second has
                    // priority 2 become "Headers" and "Headers_2".
                    var customHeaderContainerListNames = new List<string>();

                    foreach (var opp in rop.Output.OutputParameters.Where(op => op.CustomHeaders.Any()))
                    {
                        string theName = opp.OutputContainerForCustomHeadersName;

                        if (customHeaderContainerListNames.Contains(theName))
                        {
                            theName = theName + "_" + opp.Priority.ToString();
                        }

                        customHeaderContainerListNames.Add(theName);

                        var opnode = new TreeNode(theName) { ImageIndex = 0, SelectedImageIndex = 19 };

                        foreach (var hv in opp.CustomHeaders)
                        {
                            // Each header is offered as a string array, referenced as operation
                            // output, group name and header name, for example
                            // "Op1.Headers_2.ETag".
                            opnode.Nodes.Add(new GenericOutputNode(rop, hv.OutputVariableName + "(string[])", theName + "." + hv.OutputVariableName));
                        }

                        opNode.Nodes.Add(opnode);
                    }

                    this.treeView1.Nodes.Add(opNode);
                    opNode.Text = "Result of " + (string.IsNullOrWhiteSpace(rop.DisplayName) ? rop.Id : rop.DisplayName);
                    opNode.Expand();
                }
            }
            else if (this.container != null)
            {
                // Container results get only the output parameter nodes, without the status,
                // reason, header and custom header nodes added for operations.
                foreach (var rop in this.container.RequiredOperationsIncludingInherited)
                {
                    var opNode = new OutputParameterTreeNodeRoot(rop.Output);

                    foreach (var opp in rop.Output.OutputParameters)
                    {
                        if (opp.OutputParameterType != OutputParameterType.Header)
                        {
                            var n = new OutputParameterTreeNode(opp);
                            n.Text = opp.VariableName + (!string.IsNullOrWhiteSpace(opp.DisplayName) ? " (" + opp.DisplayName + ")" : "");
                            n.Tag = rop;

                            if (opp.OutputParameterType == OutputParameterType.Object)
                            {
                                var m = new ModelTreeNode(opp.Model, true, true);
                                n.Nodes.AddRange(m.Nodes.OfType<ModelParameterTreeNode>().ToArray());
                            }

                            opNode.Nodes.Add(n);
                        }
                    }

                    this.treeView1.Nodes.Add(opNode);
                    opNode.Text = "Result of " + (string.IsNullOrWhiteSpace(rop.DisplayName) ? rop.Id : rop.DisplayName);
                    opNode.Expand();
                }
            }

            // The frame has three lines before the body and three after it; SetCode and
            // ScintillaOnKeyDown both rely on these exact positions.
            var lines = new List<string>();

            if (this.operationOrNull != null)
            {
                lines.Add(this.parameter.ComputedParameterCode.GetSignature(this.operationOrNull, this.parameter, false));
            }
            else
            {
                lines.Add(this.parameter.ComputedParameterCode.GetSignatureForContainer(this.container, this.parameter));
            }

            lines.Add("{");
            lines.Add("\tstring returnValue = string.Empty;");

            lines.Add("\t//Your code start");

            // An empty body still gets blank lines between the markers, so the caret has an
            // editable line to start on.
            if (this.parameter.ComputedParameterCode.Code.Trim().Length == 0)
            {
                lines.Add("\t\r\n");
            }

            lines.AddRange(this.parameter.ComputedParameterCode.Code.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.None));

            lines.Add("\t//Your code end");

            lines.Add("\treturn returnValue;");
            lines.Add("}");

            // Only the editor holds the full framed text, and Code keeps just the body. SetCode
            // strips the editor text back to the body.
            this.scintilla.Text = string.Join("\r\n", lines);
        }

        /// <summary>
        /// Works by position, not by looking for the marker text: with the signature at index 0 and
        /// the closing brace last, the body is every line from index 4 up to four lines before the
        /// end. For example, a nine line text keeps indexes 4 and 5.
        /// </summary>
        private void SetCode()
        {
            var sb = new StringBuilder();

            var lines = this.scintilla.Text.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.None);

            // Text shorter than the smallest frame is replaced by ten null lines, so the body
            // saved becomes three empty lines.
            if (lines.Length < 8)
            {
                lines = new string[10];
            }

            // These frame lines are overwritten but never read afterwards; only the body loop
            // below uses the array.
            lines[0] = "";
            lines[1] = "{";
            lines[2] = "\tstring returnValue = string.Empty;";
            lines[3] = "\t//Your code start";

            lines[lines.Length - 3] = "\t//Your code end";
            lines[lines.Length - 2] = "\treturn returnValue;";
            lines[lines.Length - 1] = "}";

            for (int ib = 4; ib < lines.Length - 3; ib++)
            {
                // Each body line is written with a line break after it, so the stored Code always
                // ends with a newline when the body is not empty.
                sb.AppendLine(lines[ib]);
            }

            this.parameter.ComputedParameterCode.Code = sb.ToString();
        }

        /// <summary>
        /// Only this button saves the body; closing the form in any other way keeps whatever the
        /// last SetCode stored.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.SetCode();

            this.Close();
        }

        /// <summary>
        /// Navigation and harmless keys that are let through on every line, including frame lines;
        /// PageDown and PageUp appear as Next and Prior.
        /// </summary>
        readonly List<Keys> allowedKeys = new List<Keys>() { Keys.Up, Keys.Down, Keys.Left, Keys.Right, Keys.Escape, Keys.Home, Keys.End, Keys.Next, Keys.Prior, Keys.Snapshot, Keys.Capital };

        /// <summary>
        /// Blocks edits outside the body: any other key is suppressed when the caret is on one of
        /// the first four lines or on the end marker and below. Backspace at column 0 of the first
        /// body line and Delete at the end of the last body line are also blocked, since either
        /// would join a body line with a marker line.
        /// </summary>
        private void ScintillaOnKeyDown(object sender, KeyEventArgs e)
        {
            if (!this.allowedKeys.Contains(e.KeyCode))
            {
                if (this.scintilla.Caret.LineNumber < 4
                    || this.scintilla.Caret.LineNumber > this.scintilla.Lines.Count - 4
                    || (e.KeyCode == Keys.Back && this.scintilla.Caret.LineNumber == 4
                        && this.scintilla.GetColumn(this.scintilla.Caret.Position) == 0)
                    || (e.KeyCode == Keys.Delete && this.scintilla.Caret.LineNumber == this.scintilla.Lines.Count - 4
                        && this.scintilla.GetColumn(this.scintilla.Caret.Position) >= this.scintilla.Lines[this.scintilla.Caret.LineNumber].TrimEnd('\r', '\n').Length))
                {
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Only the four node types that the drop handler can turn into text start a copy drag;
        /// root and group nodes cannot be dragged.
        /// </summary>
        private void treeViewConnectorOverview_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (e.Item is ParameterTreeNode)
            {
                this.DoDragDrop(e.Item, DragDropEffects.Copy);
            }

            if (e.Item is OutputParameterTreeNode)
            {
                this.DoDragDrop(e.Item, DragDropEffects.Copy);
            }

            if (e.Item is ModelParameterTreeNode)
            {
                this.DoDragDrop(e.Item, DragDropEffects.Copy);
            }

            if (e.Item is GenericOutputNode)
            {
                this.DoDragDrop(e.Item, DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// Any of the four node types shows the copy cursor over the editor; other data leaves the
        /// effect unchanged.
        /// </summary>
        private void treeViewConnectorOverview_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(typeof(ParameterTreeNode)) is ParameterTreeNode)
            {
                e.Effect = DragDropEffects.Copy;
            }

            if (e.Data.GetData(typeof(OutputParameterTreeNode)) is OutputParameterTreeNode)
            {
                e.Effect = DragDropEffects.Copy;
            }

            if (e.Data.GetData(typeof(ModelParameterTreeNode)) is ModelParameterTreeNode)
            {
                e.Effect = DragDropEffects.Copy;
            }

            if (e.Data.GetData(typeof(GenericOutputNode)) is GenericOutputNode)
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// The screen point from the event is converted to editor coordinates and then to a
        /// character position, which is where the text goes.
        /// </summary>
        private void treeViewConnectorOverview_DragDrop(object sender, DragEventArgs e)
        {
            var clientPoint = this.scintilla.PointToClient(new Point(e.X, e.Y));

            int iPos = this.scintilla.PositionFromPoint(clientPoint.X, clientPoint.Y);

            // Stays empty when no known node type is found, in which case the text is rebuilt
            // unchanged and only the caret moves.
            string textToInsert = string.Empty;

            var draggedParameterTreeNode = e.Data.GetData(typeof(ParameterTreeNode)) as ParameterTreeNode;

            if (draggedParameterTreeNode != null)
            {
                // Global configuration parameters need the "Global." prefix; operation inputs are
                // inserted by their identifier key alone.
                if (draggedParameterTreeNode.Parameter is global::ElbeRix.Flow.Connector.Rest.Configuration.ConfigurationParameter)
                {
                    textToInsert = "Global." + draggedParameterTreeNode.ParameterKey;
                }
                else
                {
                    textToInsert = draggedParameterTreeNode.ParameterKey;
                }
            }

            var draggedOutputParameterTreeNode = e.Data.GetData(typeof(OutputParameterTreeNode)) as OutputParameterTreeNode;

            if (draggedOutputParameterTreeNode != null)
            {
                var op = draggedOutputParameterTreeNode.Tag as global::ElbeRix.Flow.Connector.Rest.Configuration.Operation;

                if (op != null)
                {
                    textToInsert = op.CodeOutputName + "." + draggedOutputParameterTreeNode.OutputParameter.VariableName;
                }
            }

            var draggedModelParameterTreeNode = e.Data.GetData(typeof(ModelParameterTreeNode)) as ModelParameterTreeNode;

            if (draggedModelParameterTreeNode != null)
            {
                // A model field is resolved only when its direct parent is an output parameter
                // node; then, for example, "Op1", "Items" and "Id" give "Op1.Items.Id".
                var parentOutputParameter = draggedModelParameterTreeNode.Parent as OutputParameterTreeNode;

                if (parentOutputParameter != null)
                {
                    var op = parentOutputParameter.Tag as global::ElbeRix.Flow.Connector.Rest.Configuration.Operation;

                    if (op != null)
                    {
                        textToInsert = op.CodeOutputName + "." + parentOutputParameter.OutputParameter.VariableName + "." + draggedModelParameterTreeNode.ModelParameter.VariableName;
                    }
                }
            }


            var draggedGenericTreeNode = e.Data.GetData(typeof(GenericOutputNode)) as GenericOutputNode;

            if (draggedGenericTreeNode != null)
            {
                textToInsert = draggedGenericTreeNode.CodeRef;
            }

            // The whole text is rebuilt around the drop position instead of inserted through the
            // key handler, so frame lines are not protected here.
            this.scintilla.Text = this.scintilla.Text.Substring(0, iPos) + textToInsert + this.scintilla.Text.Substring(iPos);

            // Puts the caret right after the inserted reference, so typing can continue from
            // there.
            this.scintilla.CurrentPos = iPos + textToInsert.Length;

            this.scintilla.Focus();
        }

        private void buttonTestCompile_Click(object sender, EventArgs e)
        {
            // The current editor body is stored into the parameter first, so the project built on
            // the next line compiles what is on screen.
            this.SetCode();

            global::ElbeRix.Flow.ApiConnector.Contracts.GeneratorService.ConnectorProject project = RestConnectorGenerator.GetCompilationProject(this.project);

            UISupport.OperationProgressInfo.ResetStatus();

            UISupport.OperationProgressInfo.Run(
                () =>
                {
                    var result = CSharpCompiler.CompileProject(
                        project,
                        "ComputedParameter",
                        UISupport.OperationProgressInfo);

                    // Compile errors only mark the operation as failed on the shared progress
                    // object; the lambda returns null in every case.
                    if (result.HasErrors)
                    {
                        UISupport.OperationProgressInfo.HasOperationFailed = true;
                    }

                    return null;
                },
                null,
                null,
                true,
                true);
        }
    }
}
