/*
 * Shows a model and its members as a tree node, placing members inherited from base models before
 * the model's own members. The constructor subscribes to the model and to each base model up to
 * Model.None, then calls Reload. ModelOnChanged reloads on member additions, removals and base
 * changes, re-hooks subscriptions along the base chain, and updates the text on renames. Reload
 * detaches the old parameter children before clearing them and, only when fullTree is set,
 * rebuilds inherited and own members.
 */
using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Treenode representing a connector model
    /// </summary>
    internal class ModelTreeNode : TreeNode
    {
        private readonly bool displayTypes;
        /// <summary>
        /// When false, Reload sets only the text and icon, and the node has no member children.
        /// </summary>
        private readonly bool fullTree;

        /// <summary>
        /// Initializes the node
        /// </summary>
        /// <param name="model">Model contained in this node</param>
        /// <param name="displayTypes">Whether to display the parameters' types in the tree node text</param>
        /// <param name="fullTree">Whether the whole tree should be displayed</param>
        public ModelTreeNode(ElbeRix.Flow.Connector.Rest.Configuration.Model model, bool displayTypes = false, bool fullTree = true)
        {
            this.displayTypes = displayTypes;
            this.fullTree = fullTree;
            Model = model;
            Model.Changed += ModelOnChanged;

            // The walk stops at null or at the Model.None placeholder, so the placeholder is never
            // subscribed to.
            for (var m = Model.BaseModel; m != null && m != Model.None; m = m.BaseModel)
            {
                m.Changed += ModelOnChanged;
            }

            Reload();
        }

        /// <summary>
        /// The same handler serves the model and all its base models, so obj.Model tells which one
        /// changed. Before a base model's base changes, that base's old ancestors are unhooked;
        /// after any base change, the new ancestors are hooked and the node reloads.
        /// </summary>
        private void ModelOnChanged(Model.ModelChangeEventArgs obj)
        {
            if (obj.Change.HasFlag(Model.ModelChange.MemberAdded))
            {
                Reload();
            }

            if (obj.Change.HasFlag(Model.ModelChange.MemberRemoved))
            {
                Reload();
            }

            if ((obj.Change & Model.ModelChange.BaseModelChanging) == Model.ModelChange.BaseModelChanging && obj.Model != Model)
            {
                for (var m = obj.Model.BaseModel; m != null; m = m.BaseModel)
                {
                    m.Changed -= ModelOnChanged;
                }
            }

            if ((obj.Change & Model.ModelChange.BaseModelChanged) == Model.ModelChange.BaseModelChanged)
            {
                for (var m = obj.Model.BaseModel; m != null; m = m.BaseModel)
                {
                    m.Changed += ModelOnChanged;
                }
                Reload();
            }

            if ((obj.Change & Model.ModelChange.Text) == Model.ModelChange.Text)
            {
                Text = Model.Name;
            }
        }

        private void PopulateMember(ModelParameter modelParameter, bool displayTypes, TreeNode parentNode)
        {
            var param = new ModelParameterTreeNode(modelParameter, displayTypes);

            param.ModelParameter = modelParameter;
            // Children are built before the node is added, so embedded members appear and object
            // references show their placeholder.
            param.UpdateChildNodes();
            parentNode.Nodes.Add(param);
        }

        /// <summary>
        /// Gets or sets the model
        /// </summary>
        public Model Model { get; set; }

        /// <summary>
        /// Reload is the single place that builds children, used both at construction and on every
        /// structural change.
        /// </summary>
        public void Reload()
        {
            foreach (var node in Nodes.OfType<ModelParameterTreeNode>())
            {
                node.UnloadEventHandlers();
            }

            Nodes.Clear();
            Text = Model.Name;
            ImageIndex = 2;
            SelectedImageIndex = 2;

            if (fullTree)
            {
                var parentModel = Model.BaseModel;

                List<TreeNode> newNodes = new List<TreeNode>();

                while (parentModel != null)
                {
                    var list = new List<TreeNode>();

                    foreach (var modelParameter in parentModel.Members)
                    {
                        var param = new ModelParameterTreeNode(modelParameter, displayTypes);

                        param.ModelParameter = modelParameter;
                        param.IsInherited = true;
                        param.InheritedFrom = parentModel;
                        list.Add(param);

                        // The inherited icon replaces the one UpdateImage chose, and the text is
                        // rebuilt because InheritedFrom was set after the constructor had already
                        // built it.
                        param.ImageIndex = 18;
                        param.SelectedImageIndex = 18;
                        param.UpdateText();
                    }

                    // Ordering example for model C with base B (members b1, b2) and base A (a1,
                    // a2): B's reversed list inserted at 0 gives b1, b2; then A's gives a1, a2,
                    // b1, b2. The top ancestor comes first, and each model keeps its declared
                    // order.
                    list.Reverse();

                    foreach (var treeNode in list)
                    {
                        newNodes.Insert(0, treeNode);
                    }

                    parentModel = parentModel.BaseModel;
                }

                Nodes.AddRange(newNodes.ToArray());

                foreach (var modelParameter in Model.Members)
                {
                    PopulateMember(modelParameter, displayTypes, this);
                }
            }
        }

        /// <summary>
        /// Detaches only from Model itself, not from its base models.
        /// </summary>
        public void UnloadEventHandlers()
        {
            Model.Changed -= ModelOnChanged;
        }
    }
}
