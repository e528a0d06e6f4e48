/*
 * Shows a connector project as a checkable tree so the user can pick which containers, operations,
 * models, transforms, enum models, security schemes, global parameters and global outputs go into
 * a new ConnectorProject, for import (add or replace) or for export. The constructor fills the
 * tree, collects every operation node into a flat list and caches the top-level root node of each
 * category. User check changes pass through HandleCheckChanged, which checks dependencies through
 * the ResolveAndVisualize methods and keeps ancestors and descendants in step. OK runs the
 * resolvers again over everything checked, warns if that checked more nodes, then builds the
 * result. Callers read ProjectToImportOrExport and AddToCurrentProject once DialogResult is OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    public class ImportExport : Form
    {
        /// <summary>
        /// First ConnectorTreeNode among the top-level nodes; Import everything hands over its
        /// ConnectorProject, and OK copies that project's base properties and walks its containers
        /// and operations.
        /// </summary>
        private readonly ConnectorTreeNode root;
        /// <summary>
        /// Each of these roots is the first top-level node of its type. The resolvers search only
        /// the direct children of these roots, matching nodes to objects with == or Equals.
        /// </summary>
        private readonly ModelTreeNodeRoot modelTreeNodeRoot;
        private readonly ModelTransformTreeNodeRoot modelTransformTreeNodeRoot;
        private readonly EnumModelTreeNodeRoot enumModelTreeNodeRoot;
        private readonly OperationSecurityTreeNodeRoot operationSecurityTreeNodeRoot;
        private readonly GlobalParameterTreeNodeRoot globalParameterTreeNodeRoot;
        private readonly GlobalOutputTreeNodeRoot globalOutputTreeNodeRoot;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TreeView treeViewConnectorOverview;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Button buttonImportEverything;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.RadioButton radioButtonReplace;
        private System.Windows.Forms.RadioButton radioButtonAdd;

        /// <summary>
        /// Flat list of every operation node, whether directly under the connector node or at any
        /// depth inside containers. It is filled once in the constructor, used to find required
        /// operations by their Operation, and used to count checked operations before and after OK.
        /// </summary>
        private List<OperationTreeNode> operationTreeNodes = new List<OperationTreeNode>();

        public ImportExport(ConnectorProject project, bool exportMode = false)
        {
            InitializeComponent();
            // The root fields below are looked up only after this call, because they must point at
            // the nodes it creates.
            UISupport.PopulateTreeViewWithProject(treeViewConnectorOverview, project, false);
            var cn = treeViewConnectorOverview.Nodes.OfType<ConnectorTreeNode>().FirstOrDefault();
            if (cn != null)
            {
                // Operations directly under the connector come first, then ProcessContainerNodes
                // adds those nested in containers.
                operationTreeNodes.AddRange(cn.Nodes.OfType<OperationTreeNode>());
                ProcessContainerNodes(cn.Nodes.OfType<ContainerTreeNode>().ToList());
            }
            this.root = treeViewConnectorOverview.Nodes.OfType<ConnectorTreeNode>().FirstOrDefault();
            this.modelTreeNodeRoot = treeViewConnectorOverview.Nodes.OfType<ModelTreeNodeRoot>().FirstOrDefault();
            this.modelTransformTreeNodeRoot = treeViewConnectorOverview.Nodes.OfType<ModelTransformTreeNodeRoot>().FirstOrDefault();
            this.enumModelTreeNodeRoot = treeViewConnectorOverview.Nodes.OfType<EnumModelTreeNodeRoot>().FirstOrDefault();
            this.operationSecurityTreeNodeRoot = treeViewConnectorOverview.Nodes.OfType<OperationSecurityTreeNodeRoot>().FirstOrDefault();
            this.globalParameterTreeNodeRoot = treeViewConnectorOverview.Nodes.OfType<GlobalParameterTreeNodeRoot>().FirstOrDefault();
            this.globalOutputTreeNodeRoot = treeViewConnectorOverview.Nodes.OfType<GlobalOutputTreeNodeRoot>().FirstOrDefault();

            // In export mode the add/replace choice is hidden, so AddToCurrentProject keeps the
            // designer default of radioButtonReplace being checked and comes out false.
            if (exportMode)
            {
                radioButtonAdd.Visible = false;
                radioButtonReplace.Visible = false;
                buttonImportEverything.Text = "Export everything";
            }

            UISupport.SetupTreeView(treeViewConnectorOverview);

            // Initial expansion depends on the operation count. For 1 to 39 operations, each
            // operation node is made visible, which expands its ancestors. For 40 or more, nothing
            // is expanded. For 0 operations, the models root is expanded, and if it has fewer than
            // 50 children the other four roots are expanded too (for example, 12 models expands
            // all five).
            var operationCount = project.GetAllOperations().Count;
            if (operationCount > 0 && operationCount < 40)
            {
                foreach (var n in this.GetAllOperationTreeNodes(this.root))
                {
                    n.EnsureVisible();
                }
            }
            else if (operationCount == 0)
            {
                modelTreeNodeRoot.Expand();
                if (modelTreeNodeRoot.Nodes.Count < 50)
                {
                    enumModelTreeNodeRoot.Expand();
                    operationSecurityTreeNodeRoot.Expand();
                    globalParameterTreeNodeRoot.Expand();
                    globalOutputTreeNodeRoot.Expand();
                }
            }
        }

        private void treeViewConnectorOverview_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // A programmatic Checked change raises AfterCheck with TreeViewAction.Unknown, so the
            // cascades below do not come back in through here. Only a real keyboard or mouse
            // toggle starts the handling.
            if (e.Action == TreeViewAction.ByKeyboard || e.Action == TreeViewAction.ByMouse)
            {
                HandleCheckChanged(e.Node);
            }
        }

        /// <summary>
        /// Runs after a node's state has changed. When it is now checked, dependencies for its node
        /// type are checked first and then every ancestor is checked. When it is now unchecked,
        /// ancestors are cleared only where none of their children remain checked. Dependencies
        /// checked earlier are not unchecked. Finally, every descendant takes the node's new state.
        /// </summary>
        private void HandleCheckChanged(TreeNode tn)
        {
            if (tn.Checked)
            {
                if (tn is OperationTreeNode op)
                {
                    ResolveAndVisualizeOperationDependencies(op);
                }

                if (tn is ModelTreeNode mo)
                {
                    ResolveAndVisualizeModelDependencies(mo);
                }

                if (tn is ParameterTreeNode paraM)
                {
                    ResolveAndVisualizeGlobalParameterDependencies(paraM);
                }

                if (tn is OutputParameterTreeNode outP)
                {
                    ResolveAndVisualizeGlobalOutputDependencies(outP);
                }

                // When we check a child, we also check all parents:
                TreeNode pTn = tn.Parent;
                while (pTn != null)
                {
                    pTn.Checked = tn.Checked;
                    pTn = pTn.Parent;
                }
            }

            if (!tn.Checked)
            {
                // When we uncheck a child, we also uncheck all parents that have no children checked:
                TreeNode pTn = tn.Parent;
                // The walk goes bottom-up, so clearing a parent can let the grandparent clear too.
                // For example, unchecking operation A in a container that also has a checked B
                // leaves the container, and everything above it, checked.
                while (pTn != null)
                {
                    if (pTn.Nodes.OfType<TreeNode>().All(t => !t.Checked))
                    {
                        pTn.Checked = false;
                    }
                    pTn = pTn.Parent;
                }
            }

            // Descendants checked here get no dependency resolution of their own, because the
            // changes are programmatic. buttonOK_Click later resolves every checked node.
            CheckOrUncheckChildren(tn, tn.Checked);
        }

        private void CheckOrUncheckChildren(TreeNode treeNode, bool isChecked)
        {
            foreach (TreeNode node in treeNode.Nodes)
            {
                node.Checked = isChecked;
                CheckOrUncheckChildren(node, isChecked);
            }
        }

        /// <summary>
        /// Only body parameters have model dependencies here. An Object body uses its Model and
        /// stops early if that is null, while an array of objects uses Item.Model. The model node
        /// is checked and resolved only if it is not already checked, which avoids repeating work.
        /// </summary>
        private void ResolveAndVisualizeGlobalParameterDependencies(
            ParameterTreeNode parameterTreeNode)
        {
            if (parameterTreeNode.Parameter is BodyParameter bodyParameter)
            {
                Model model = null;
                if (bodyParameter.BodyParameterType == BodyParameterType.Object)
                {
                    model = bodyParameter.Model;
                    if (model == null)
                    {
                        // Empty model, was this intentional? Skip it.
                        return;
                    }
                }
                else if (bodyParameter.BodyParameterType == BodyParameterType.Array
                         && bodyParameter.Item.ParameterItemTypeForBody == ParameterItemTypeForBody.Object)
                {
                    model = bodyParameter.Item.Model;
                }

                if (model != null)
                {
                    var modelTn = modelTreeNodeRoot.Nodes.OfType<ModelTreeNode>().FirstOrDefault(m => m.Model == model);
                    if (modelTn != null && !modelTn.Checked)
                    {
                        modelTn.Checked = true;
                        ResolveAndVisualizeModelDependencies(modelTn);
                    }
                }
            }
        }

        /// <summary>
        /// Checks the model nodes this model references and resolves them in turn, then checks the
        /// enum nodes its direct members use, and marks the models and enums roots checked when all
        /// of their children are checked.
        /// </summary>
        private void ResolveAndVisualizeModelDependencies(
            ModelTreeNode modelNode1)
        {
            var referedModels = new List<Model>();

            // Helper function to iterate the type hierarchy that finds direct model references
            void FindReferencesAmongMembers(List<ModelParameter> list)
            {
                if (list == null)
                {
                    return;
                }

                foreach (var member in list)
                {
                    switch (member.ModelParameterType)
                    {
                        case ModelParameterType.Object:
                            if (member.Model != null &&
                                member.Model != Model.Undefined &&
                                member.Model != Model.None &&
                                member.Model != modelNode1.Model)
                            {
                                referedModels.Add(member.Model);
                            }

                            break;
                        case ModelParameterType.EmbeddedObject:
                            FindReferencesAmongMembers(member.Members);
                            break;
                    }
                }
            }

            FindReferencesAmongMembers(modelNode1.Model.Members);

            if (referedModels.Any())
            {
                foreach (var model in referedModels)
                {
                    // Find the modelnode corresponding to the given model:
                    var modelTn = modelTreeNodeRoot.Nodes.OfType<ModelTreeNode>().FirstOrDefault(m => m.Model == model);
                    // The !Checked guard stops recursion on cycles. If A references B and B
                    // references A, A is already checked (the caller or event checks it first), so
                    // resolving B does not return to A.
                    if (model != modelNode1.Model && modelTn != null && !modelTn.Checked)
                    {
                        modelTn.Checked = true;
                        this.ResolveAndVisualizeModelDependencies(modelTn);
                    }
                }
            }

            if (modelTreeNodeRoot.Nodes.OfType<TreeNode>().All(n => n.Checked))
            {
                modelTreeNodeRoot.Checked = true;
            }

            // Only the model's own top-level members are scanned here, not those inside
            // EmbeddedObject members. Matching enum nodes are checked whatever their current
            // state, with no further resolution.
            var modelEnums = modelNode1.Model.Members
                .Where(s => s.EnumModel != null)
                .Select(s => s.EnumModel)
                .ToList();
            if (modelEnums.Any())
            {
                foreach (var enumModel in modelEnums)
                {
                    var enumTn = enumModelTreeNodeRoot.Nodes.OfType<EnumModelTreeNode>()
                        .FirstOrDefault(m => m.Model == enumModel);
                    if (enumTn != null)
                    {
                        enumTn.Checked = true;
                    }
                }
            }

            if (enumModelTreeNodeRoot.Nodes.Count > 0)
            {
                if (enumModelTreeNodeRoot.Nodes.OfType<TreeNode>().All(n => n.Checked))
                {
                    enumModelTreeNodeRoot.Checked = true;
                }
            }
        }

        /// <summary>
        /// Checks and resolves both the source and the target model of the transform. There is no
        /// already-checked guard, so an already checked model is resolved again.
        /// </summary>
        private void ResolveAndVisualizeModelTransformDependencies(
            ModelTransformTreeNode modelNode1)
        {
            var modelTn = modelTreeNodeRoot.Nodes.OfType<ModelTreeNode>().FirstOrDefault(m => m.Model == modelNode1.Transform.SourceModel);
            if (modelTn != null)
            {
                modelTn.Checked = true;
                ResolveAndVisualizeModelDependencies(modelTn);
            }

            modelTn = modelTreeNodeRoot.Nodes.OfType<ModelTreeNode>().FirstOrDefault(m => m.Model == modelNode1.Transform.TargetModel);
            if (modelTn != null)
            {
                modelTn.Checked = true;
                ResolveAndVisualizeModelDependencies(modelTn);
            }
        }

        private void ResolveAndVisualizeOperationDependencies(OperationTreeNode operationTreeNode)
        {
            // Models from each output parameter's Model plus the item models of array outputs.
            // Union keeps each model once when an output lists it both ways.
            var outputModels = operationTreeNode.Operation.Output.OutputParameters
                .Where(op => op.Model != null)
                .Select(m => m.Model)
                .Union(operationTreeNode.Operation.Output.OutputParameters
                    .Where(op => op.OutputParameterType == OutputParameterType.Array && op.Item?.Model != null)
                    .Select(m => m.Item.Model));

            if (outputModels.Any())
            {
                foreach (var outputParameterModel in outputModels)
                {
                    // Find the modelnode corresponding to the given model:
                    var modelTn = modelTreeNodeRoot.Nodes.OfType<ModelTreeNode>().FirstOrDefault(m => m.Model == outputParameterModel);
                    if (modelTn != null)
                    {
                        modelTn.Checked = true;
                        this.ResolveAndVisualizeModelDependencies(modelTn);
                    }
                }
            }

            // Look for body parameter:
            var bodyParameter = operationTreeNode.Operation.Input.AllParameters.OfType<BodyParameter>().FirstOrDefault();
            if (bodyParameter != null)
            {
                Model model = null;
                if (bodyParameter.BodyParameterType == BodyParameterType.Object)
                {
                    model = bodyParameter.Model;
                }
                else if (bodyParameter.BodyParameterType == BodyParameterType.Array
                         && bodyParameter.Item.ParameterItemTypeForBody == ParameterItemTypeForBody.Object)
                {
                    model = bodyParameter.Item.Model;
                }

                if (model != null)
                {
                    // Find the modelnode corresponding to the given model:
                    var modelTn = modelTreeNodeRoot.Nodes.OfType<ModelTreeNode>().FirstOrDefault(m => m.Model == model);
                    if (modelTn != null)
                    {
                        modelTn.Checked = true;
                    }
                }
            }

            if (modelTreeNodeRoot.Nodes.Count > 0)
            {
                if (modelTreeNodeRoot.Nodes.OfType<TreeNode>().All(n => n.Checked))
                {
                    modelTreeNodeRoot.Checked = true;
                }
            }

            // Inputs with a non-empty Reference point to global parameters, matched to nodes by
            // the Parameter object itself, and their body models are resolved as well.
            foreach (var globalParameter in operationTreeNode.Operation.Input.AllParameters.Where(p => !string.IsNullOrEmpty(p.Reference)))
            {
                var globalParameterTn = globalParameterTreeNodeRoot.Nodes.OfType<ParameterTreeNode>()
                    .FirstOrDefault(m => m.Parameter == globalParameter);
                if (globalParameterTn != null)
                {
                    globalParameterTn.Checked = true;
                    ResolveAndVisualizeGlobalParameterDependencies(globalParameterTn);
                }
            }

            if (globalParameterTreeNodeRoot.Nodes.Count > 0)
            {
                if (globalParameterTreeNodeRoot.Nodes.OfType<TreeNode>().All(n => n.Checked))
                {
                    globalParameterTreeNodeRoot.Checked = true;
                }
            }

            // The static Equals accepts nulls on either side and uses any overridden Equals of the
            // security definition.
            foreach (var operationAuthorizationConfiguration in operationTreeNode.Operation.AuthorizationConfigurations)
            {
                var securityTn = operationSecurityTreeNodeRoot.Nodes.OfType<OperationSecurityTreeNode>()
                        .FirstOrDefault(m => Equals(m.OperationSecurity, operationAuthorizationConfiguration.OperationSecurityDefinition));
                if (securityTn != null)
                {
                    securityTn.Checked = true;
                }
            }

            if (operationSecurityTreeNodeRoot.Nodes.Count > 0)
            {
                if (operationSecurityTreeNodeRoot.Nodes.OfType<TreeNode>().All(n => n.Checked))
                {
                    operationSecurityTreeNodeRoot.Checked = true;
                }
            }

            // Required operations are checked and passed straight to HandleCheckChanged. The
            // user-only event path would not fire for this programmatic check, and this call
            // resolves their dependencies, checks their ancestors and checks their descendants.
            foreach (var operation in operationTreeNode.Operation.RequiredOperationsEntireDependencyTree)
            {
                OperationTreeNode operationTn = operationTreeNodes.FirstOrDefault(opNode => opNode.Operation == operation);
                if (operationTn != null)
                {
                    operationTn.Checked = true;
                    this.HandleCheckChanged(operationTn);
                }
            }
        }

        /// <summary>
        /// Mirrors the global parameter resolver for a global output. An Object output with a null
        /// Model stops early, and an array whose Item is object-typed uses Item.Model.
        /// </summary>
        private void ResolveAndVisualizeGlobalOutputDependencies(
            OutputParameterTreeNode parameterTreeNode)
        {
            var outputParameter = parameterTreeNode.OutputParameter;
            Model model = null;
            if (outputParameter.OutputParameterType == OutputParameterType.Object)
            {
                model = outputParameter.Model;
                if (model == null)
                {
                    // Empty model, was this intentional? Skip it.
                    return;
                }
            }
            else if (outputParameter.OutputParameterType == OutputParameterType.Array
                     && outputParameter.Item.ParameterItemTypeForBody == ParameterItemTypeForBody.Object)
            {
                model = outputParameter.Item.Model;
            }

            if (model != null)
            {
                var modelTn = modelTreeNodeRoot.Nodes.OfType<ModelTreeNode>().FirstOrDefault(m => m.Model == model);
                if (modelTn != null && !modelTn.Checked)
                {
                    modelTn.Checked = true;
                    ResolveAndVisualizeModelDependencies(modelTn);
                }
            }
        }

        /// <summary>
        /// Set by either Import everything or OK just before DialogResult becomes OK; it stays null
        /// after Cancel.
        /// </summary>
        internal ConnectorProject ProjectToImportOrExport { get; private set; }

        internal bool AddToCurrentProject { get; private set; }

        /// <summary>
        /// Hands over the connector node's whole project with no filtering and no dependency pass,
        /// together with the add/replace choice. Setting DialogResult closes a modally shown form.
        /// </summary>
        private void buttonImportEverything_Click(object sender, EventArgs e)
        {
            this.ProjectToImportOrExport = root.ConnectorProject;
            this.AddToCurrentProject = radioButtonAdd.Checked;
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Collects operation nodes at any depth below the given node, not counting the node
        /// itself. Each level adds its direct operation children, then recurses into every child
        /// node.
        /// </summary>
        private IEnumerable<OperationTreeNode> GetAllOperationTreeNodes(TreeNode cont)
        {
            var list = new List<OperationTreeNode>();
            list.AddRange(cont.Nodes.OfType<OperationTreeNode>());
            foreach (TreeNode node in cont.Nodes)
            {
                list.AddRange(GetAllOperationTreeNodes(node));
            }

            return list;
        }

        /// <summary>
        /// Resolves dependencies for everything checked, asks for confirmation if that changed the
        /// selection, and then builds a new project from the checked nodes.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            int CheckedModelsCount()
            {
                return modelTreeNodeRoot.Nodes.OfType<ModelTreeNode>().Count(m => m.Checked);
            }

            int CheckedParameterCount()
            {
                return globalParameterTreeNodeRoot.Nodes.OfType<ParameterTreeNode>().Count(m => m.Checked);
            }

            int CheckedSecuritySchemeCount()
            {
                return operationSecurityTreeNodeRoot.Nodes.OfType<OperationSecurityTreeNode>().Count(m => m.Checked);
            }

            int CheckedEnumModelCount()
            {
                return enumModelTreeNodeRoot.Nodes.OfType<EnumModelTreeNode>().Count(m => m.Checked);
            }

            // Resolution only ever sets nodes to checked, so these counts can only rise. Any
            // difference means dependencies were added.
            int oldModelCheckedCount = CheckedModelsCount();
            int oldParameterCheckedCount = CheckedParameterCount();
            int oldSecuritySchemeCheckedCount = CheckedSecuritySchemeCount();
            int oldEnumModelCheckedCount = CheckedEnumModelCount();

            int oldOperationCheckCount = operationTreeNodes.Count(opT => opT.Checked);

            var allOperationTreeNodes = GetAllOperationTreeNodes(this.root);

            // Operations run first because they check models and global parameters that the later
            // loops then resolve. For example, an operation's body model gets its own model
            // references checked in the models loop.
            foreach (OperationTreeNode opT in allOperationTreeNodes.Where(n => n.Checked))
            {
                this.ResolveAndVisualizeOperationDependencies(opT);
            }

            foreach (ModelTransformTreeNode modelTp in modelTransformTreeNodeRoot.Nodes.OfType<ModelTransformTreeNode>().Where(m => m.Checked))
            {
                this.ResolveAndVisualizeModelTransformDependencies(modelTp);
            }

            foreach (ModelTreeNode modelTn in modelTreeNodeRoot.Nodes.OfType<ModelTreeNode>().Where(m => m.Checked))
            {
                this.ResolveAndVisualizeModelDependencies(modelTn);
            }

            foreach (ParameterTreeNode globalParameterTn in globalParameterTreeNodeRoot.Nodes.OfType<ParameterTreeNode>().Where(m => m.Checked))
            {
                this.ResolveAndVisualizeGlobalParameterDependencies(globalParameterTn);
            }

            foreach (OutputParameterTreeNode globalOutputTn in globalOutputTreeNodeRoot.Nodes.OfType<OutputParameterTreeNode>().Where(m => m.Checked))
            {
                this.ResolveAndVisualizeGlobalOutputDependencies(globalOutputTn);
            }

            int newParameterCheckCount = CheckedParameterCount();
            int newSecuritySchemeCheckCount = CheckedSecuritySchemeCount();
            int newModelCheckedCount = CheckedModelsCount();
            int newEnumModelCheckedCount = CheckedEnumModelCount();
            int newOperationCheckCount = operationTreeNodes.Count(opT => opT.Checked);

            // Example: the user checks one operation whose output uses an unchecked model, so the
            // model count goes from 0 to 1 and only the models line is shown. Cancel leaves the
            // dialog open with the added checks in place, so pressing OK again with nothing new
            // goes straight through.
            if (oldModelCheckedCount != newModelCheckedCount ||
                oldParameterCheckedCount != newParameterCheckCount ||
                oldSecuritySchemeCheckedCount != newSecuritySchemeCheckCount ||
                oldEnumModelCheckedCount != newEnumModelCheckedCount ||
                oldOperationCheckCount != newOperationCheckCount)
            {
                var sb = new StringBuilder();

                if (oldOperationCheckCount != newOperationCheckCount)
                {
                    sb.AppendLine("Included operations has been changed to reflect dependencies between operations");
                }

                if (oldModelCheckedCount != newModelCheckedCount)
                {
                    sb.AppendLine("Included models has been changed to reflect dependencies from operations, parameters, outputs, transformations or other models");
                }

                if (oldParameterCheckedCount != newParameterCheckCount)
                {
                    sb.AppendLine("Included global parameters has been changed to reflect dependencies from operations");
                }

                if (oldSecuritySchemeCheckedCount != newSecuritySchemeCheckCount)
                {
                    sb.AppendLine("Included security schemes has been changed to reflect dependencies from operations");
                }

                if (oldEnumModelCheckedCount != newEnumModelCheckedCount)
                {
                    sb.AppendLine("Included enum models has been changed to reflect dependencies from models");
                }
                
                if (MessageBox.Show(
                        sb.ToString(),
                        "Tree refreshed",
                        MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
                {
                    return;
                }
            }

            // Only these five properties are copied. Every collection starts empty and is filled
            // from checked nodes below.
            this.ProjectToImportOrExport = new ConnectorProject {
                BasePath = root.ConnectorProject.BasePath,
                ConnectorDescription = root.ConnectorProject.ConnectorDescription,
                ConnectorId = root.ConnectorProject.ConnectorId,
                ConnectorName = root.ConnectorProject.ConnectorName,
                Version = root.ConnectorProject.Version,
            }; // Overwrite existing project

            // Each checked container's Container object held by the node is cleared and refilled
            // with only its checked operations and checked sub-containers. Unchecked containers
            // are skipped together with their whole subtree, and because checking a node checks
            // its ancestors, a checked operation always sits under checked containers.
            foreach (ContainerTreeNode c in root.Nodes.OfType<ContainerTreeNode>())
            {
                if (c.Checked)
                {
                    c.Container.Containers.Clear();
                    c.Container.Operations.Clear();
                    foreach (OperationTreeNode o in c.Nodes.OfType<OperationTreeNode>())
                    {
                        if (o.Checked)
                        {
                            c.Container.Operations.Add(o.Operation);
                        }
                    }

                    AddContainers(c);
                    this.ProjectToImportOrExport.Containers.Add(c.Container);
                }
            }

            // Operations sitting directly under the connector node, outside any container.
            foreach (OperationTreeNode o in root.Nodes.OfType<OperationTreeNode>())
            {
                if (o.Checked)
                {
                    this.ProjectToImportOrExport.Operations.Add(o.Operation);
                }
            }

            foreach (ModelTreeNode m in modelTreeNodeRoot.Nodes.OfType<ModelTreeNode>())
            {
                if (m.Checked)
                {
                    this.ProjectToImportOrExport.Models.Add(m.Model);
                }
            }

            foreach (ModelTransformTreeNode transform in modelTransformTreeNodeRoot.Nodes.OfType<ModelTransformTreeNode>())
            {
                if (transform.Checked)
                {
                    this.ProjectToImportOrExport.ModelTransforms.Add(transform.Transform);
                }
            }

            foreach (EnumModelTreeNode m in enumModelTreeNodeRoot.Nodes.OfType<EnumModelTreeNode>())
            {
                if (m.Checked)
                {
                    this.ProjectToImportOrExport.EnumModels.Add(m.Model);
                }
            }

            foreach (OperationSecurityTreeNode m in operationSecurityTreeNodeRoot.Nodes.OfType<OperationSecurityTreeNode>())
            {
                if (m.Checked)
                {
                    this.ProjectToImportOrExport.AuthorizationSchemes.Add(m.OperationSecurity);
                }
            }

            foreach (ParameterTreeNode m in globalParameterTreeNodeRoot.Nodes.OfType<ParameterTreeNode>())
            {
                if (m.Checked)
                {
                    this.ProjectToImportOrExport.Parameters.Add(m.ParameterKey, m.Parameter);
                }
            }

            foreach (OutputParameterTreeNode m in globalOutputTreeNodeRoot.Nodes.OfType<OutputParameterTreeNode>())
            {
                if (m.Checked)
                {
                    this.ProjectToImportOrExport.Outputs.Add(m.ParameterKey, m.OutputParameter);
                }
            }

            // Read from the radio button again, as in Import everything, so the choice at the
            // moment of closing is what counts.
            this.AddToCurrentProject = radioButtonAdd.Checked;
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Same rebuild as the top-level container loop, one level down. Each checked
        /// sub-container's subtree is rebuilt before it is added to its parent's Container, whose
        /// Containers list the caller has just cleared.
        /// </summary>
        private static void AddContainers(ContainerTreeNode containerTreeNode)
        {
            foreach (ContainerTreeNode c in containerTreeNode.Nodes.OfType<ContainerTreeNode>())
            {
                if (c.Checked)
                {
                    c.Container.Containers.Clear();
                    c.Container.Operations.Clear();
                    foreach (OperationTreeNode o in c.Nodes.OfType<OperationTreeNode>())
                    {
                        if (o.Checked)
                        {
                            c.Container.Operations.Add(o.Operation);
                        }
                    }

                    AddContainers(c);
                    containerTreeNode.Container.Containers.Add(c.Container);
                }
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Depth-first: the operations of nested containers are added before the container's own
        /// operations.
        /// </summary>
        private void ProcessContainerNodes(List<ContainerTreeNode> tnodes)
        {
            foreach (var c in tnodes)
            {
                ProcessContainerNodes(c.Nodes.OfType<ContainerTreeNode>().ToList());
                operationTreeNodes.AddRange(c.Nodes.OfType<OperationTreeNode>());
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. It adds placeholder Connector and Models nodes, wires AfterCheck and
        /// the three Click handlers, and checks radioButtonReplace by default, so "add" has to be
        /// picked explicitly.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Connector");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Models");
            this.treeViewConnectorOverview = new System.Windows.Forms.TreeView();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.radioButtonReplace = new System.Windows.Forms.RadioButton();
            this.radioButtonAdd = new System.Windows.Forms.RadioButton();
            this.buttonImportEverything = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeViewConnectorOverview
            // 
            this.treeViewConnectorOverview.BackColor = System.Drawing.Color.White;
            this.treeViewConnectorOverview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeViewConnectorOverview.CheckBoxes = true;
            this.treeViewConnectorOverview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewConnectorOverview.FullRowSelect = true;
            this.treeViewConnectorOverview.HideSelection = false;
            this.treeViewConnectorOverview.Location = new System.Drawing.Point(9, 9);
            this.treeViewConnectorOverview.Name = "treeViewConnectorOverview";
            treeNode1.Name = "Node0";
            treeNode1.Text = "Connector";
            treeNode2.Name = "Node0";
            treeNode2.Text = "Models";
            this.treeViewConnectorOverview.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2});
            this.treeViewConnectorOverview.Size = new System.Drawing.Size(782, 674);
            this.treeViewConnectorOverview.TabIndex = 1;
            this.treeViewConnectorOverview.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeViewConnectorOverview_AfterCheck);
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.radioButtonReplace);
            this.panelBottom.Controls.Add(this.radioButtonAdd);
            this.panelBottom.Controls.Add(this.buttonImportEverything);
            this.panelBottom.Controls.Add(this.buttonCancel);
            this.panelBottom.Controls.Add(this.buttonOK);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(9, 683);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(782, 69);
            this.panelBottom.TabIndex = 9;
            // 
            // radioButtonReplace
            // 
            this.radioButtonReplace.AutoSize = true;
            this.radioButtonReplace.Checked = true;
            this.radioButtonReplace.Location = new System.Drawing.Point(148, 6);
            this.radioButtonReplace.Name = "radioButtonReplace";
            this.radioButtonReplace.Size = new System.Drawing.Size(144, 17);
            this.radioButtonReplace.TabIndex = 11;
            this.radioButtonReplace.TabStop = true;
            this.radioButtonReplace.Text = "Replace current project";
            this.radioButtonReplace.UseVisualStyleBackColor = true;
            // 
            // radioButtonAdd
            // 
            this.radioButtonAdd.AutoSize = true;
            this.radioButtonAdd.Location = new System.Drawing.Point(3, 6);
            this.radioButtonAdd.Name = "radioButtonAdd";
            this.radioButtonAdd.Size = new System.Drawing.Size(139, 17);
            this.radioButtonAdd.TabIndex = 10;
            this.radioButtonAdd.Text = "Add to current project";
            this.radioButtonAdd.UseVisualStyleBackColor = true;
            // 
            // buttonImportEverything
            // 
            this.buttonImportEverything.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonImportEverything.Location = new System.Drawing.Point(0, 43);
            this.buttonImportEverything.Name = "buttonImportEverything";
            this.buttonImportEverything.Size = new System.Drawing.Size(137, 23);
            this.buttonImportEverything.TabIndex = 8;
            this.buttonImportEverything.Text = "Import everything";
            this.buttonImportEverything.UseVisualStyleBackColor = true;
            this.buttonImportEverything.Click += new System.EventHandler(this.buttonImportEverything_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(706, 43);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(76, 23);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(624, 43);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(76, 23);
            this.buttonOK.TabIndex = 6;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // ImportExport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 761);
            this.Controls.Add(this.treeViewConnectorOverview);
            this.Controls.Add(this.panelBottom);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.Name = "ImportExport";
            this.Padding = new System.Windows.Forms.Padding(9);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ImportExport";
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
