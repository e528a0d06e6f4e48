/*
 * Shows one model parameter as a tree node and keeps its text, icon and children in step with the
 * parameter and its referenced model by listening to their Changed events. The constructor
 * subscribes to the parameter and, when it references a model, to that model; ModelOnChanged
 * re-hooks along the base-model chain and rebuilds children, while ModelParameterOnChanged handles
 * each change flag on its own. UpdateChildNodes expands embedded objects recursively through
 * PopulateMember, and for object-typed parameters either lists the referenced model's members or
 * inserts a placeholder child so the node can be expanded later. Before children are cleared,
 * UnloadEventHandlers detaches each one from its parameter and model.
 */
using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Treenode representing a parameter of a model
    /// </summary>
    public class ModelParameterTreeNode : TreeNode
    {
        /// <summary>
        /// When true, UpdateText appends the type and, for Object or Enum types, the referenced
        /// model's name to the node text.
        /// </summary>
        private readonly bool displayType;
        /// <summary>
        /// IsUnexpandedModel recognizes the placeholder by reference, so UpdateChildNodes must add
        /// this same instance rather than a new node with the same text.
        /// </summary>
        private readonly TreeNode dummyNode = new TreeNode("dummy");

        private ModelParameter modelParameter;

        /// <summary>
        /// Initializes the node
        /// </summary>
        /// <param name="modelParameter">Model parameter contained in this node</param>
        /// <param name="displayType">Whether to display the type in the tree node text</param>
        public ModelParameterTreeNode(ModelParameter modelParameter, bool displayType = false)
        {
            // Set before UpdateText runs, because the text depends on it.
            this.displayType = displayType;
            this.ModelParameter = modelParameter;
            // This subscription is removed only by UnloadEventHandlers, which the owning node
            // calls before clearing its children.
            modelParameter.Changed += ModelParameterOnChanged;
            UpdateText();
            UpdateImage();

            // At construction only the directly referenced model is watched; its base models are
            // hooked later, when a BaseModelChanged notification arrives.
            if (ModelParameter.Model != null)
            {
                ModelParameter.Model.Changed += ModelOnChanged;
            }
        }

        /// <summary>
        /// Any model change ends in a full rebuild of the children. For base changes the chain is
        /// walked from obj.Model.BaseModel upward, so the changing model's own subscription stays
        /// in place while its old ancestors are unhooked before the change and its new ancestors
        /// hooked after it.
        /// </summary>
        private void ModelOnChanged(Model.ModelChangeEventArgs obj)
        {
            if (obj.Change.HasFlag(Model.ModelChange.BaseModelChanging) && ModelParameter.Model != null && obj.Model !=
                ModelParameter.Model)
            {
                for (Model bm = obj.Model.BaseModel; bm != null; bm = bm.BaseModel)
                {
                    bm.Changed -= ModelOnChanged;
                }
            }

            if (obj.Change.HasFlag(Model.ModelChange.BaseModelChanged) && ModelParameter.Model != null)
            {
                for (Model bm = obj.Model.BaseModel; bm != null; bm = bm.BaseModel)
                {
                    bm.Changed += ModelOnChanged;
                }
            }

            UpdateChildNodes();
        }

        /// <summary>
        /// Each flag is tested separately, so one event carrying Text and Type updates the text,
        /// rebuilds the children and then refreshes the icon, in that order.
        /// </summary>
        private void ModelParameterOnChanged(ModelParameter.ModelParameterChangeEventArgs obj)
        {
            if (obj.Change.HasFlag(ModelParameter.ModelParameterChange.Text))
            {
                UpdateText();
            }

            if (obj.Change.HasFlag(ModelParameter.ModelParameterChange.Type))
            {
                UpdateChildNodes();
            }

            if (obj.Change.HasFlag(ModelParameter.ModelParameterChange.Type))
            {
                UpdateImage();
            }

            if (obj.Change.HasFlag(ModelParameter.ModelParameterChange.MemberAdded))
            {
                // The added member gets a node with displayType false, appended after the existing
                // children.
                Nodes.Add(new ModelParameterTreeNode(obj.ModelParameter));
            }

            if (obj.Change.HasFlag(ModelParameter.ModelParameterChange.MemberRemoved))
            {
                // Matches by reference on ModelParameter and removes only the first match; if
                // there is none, the tree is left unchanged.
                var child = Nodes.OfType<ModelParameterTreeNode>().FirstOrDefault(m => m.ModelParameter == obj.ModelParameter);

                if (child != null)
                {
                    Nodes.Remove(child);
                }
            }
        }

        /// <summary>
        /// Detaches from the parameter and from the model it references now; nested children are
        /// detached separately by UpdateChildNodes when they are cleared.
        /// </summary>
        public void UnloadEventHandlers()
        {
            modelParameter.Changed -= ModelParameterOnChanged;
            if (ModelParameter.Model != null)
            {
                ModelParameter.Model.Changed -= ModelOnChanged;
            }
        }

        /// <summary>
        /// Gets or sets the parameter's model
        /// </summary>
        public ModelParameter ModelParameter
        {
            get => modelParameter;
            // Setting the parameter refreshes only the icon; text and children follow through
            // UpdateText and UpdateChildNodes.
            set
            {
                modelParameter = value;
                UpdateImage();
            }
        }

        internal bool IsInherited { get; set; }
        /// <summary>
        /// Set by ModelTreeNode for members taken from a base model; when non-null, UpdateText adds
        /// an "(inherited from ...)" suffix.
        /// </summary>
        internal Model InheritedFrom { get; set; }

        /// <summary>
        /// Whether the children of is model have yet not been expanded
        /// </summary>
        public bool IsUnexpandedModel
        {
            // True only when the single child is the placeholder, meaning the referenced model's
            // members have not been listed yet.
            get { return this.Nodes.Count == 1 && this.Nodes[0] == dummyNode; }
        }

        internal void UpdateText()
        {
            // The display name wins unless it is blank. For example, with a blank display name,
            // Name "items", IsArray true, type Object and model "Order", and displayType on, the
            // text becomes "items - Array of Object - Order".
            Text = (string.IsNullOrWhiteSpace(modelParameter.DisplayName) ? modelParameter.Name : modelParameter.DisplayName) + (displayType ? " - " + (modelParameter.IsArray ? "Array of " : "") + modelParameter.ModelParameterType : "");

            if (this.displayType && modelParameter.ModelParameterType == ModelParameterType.Object)
            {
                Text += " - " + modelParameter.Model.Name;
            }

            if (this.displayType && modelParameter.ModelParameterType == ModelParameterType.Enum)
            {
                Text += " - " + modelParameter.EnumModel.Name;
            }

            if (InheritedFrom != null)
            {
                Text += $" (inherited from {InheritedFrom.Name})";
            }
        }

        /// <summary>
        /// A parameter without a usable model (Undefined or None) gets its own icon; otherwise
        /// array and single parameters each pick one of three icons: embedded object, object
        /// reference, or any other type.
        /// </summary>
        internal void UpdateImage()
        {
            if (ModelParameter.ModelParameterType == ModelParameterType.Object && ModelParameter.Model ==
                Model.Undefined || ModelParameter.Model == Model.None)
            {
                this.ImageIndex = 17;
                this.SelectedImageIndex = 17;
            }
            else
            {
                if (ModelParameter.IsArray)
                {
                    if (ModelParameter.ModelParameterType == ModelParameterType.EmbeddedObject)
                    {
                        this.ImageIndex = 16;
                        this.SelectedImageIndex = 16;
                    }
                    else if (ModelParameter.ModelParameterType == ModelParameterType.Object)
                    {
                        this.ImageIndex = 14;
                        this.SelectedImageIndex = 14;
                    }
                    else
                    {
                        this.ImageIndex = 15;
                        this.SelectedImageIndex = 15;
                    }
                }
                else
                {
                    if (ModelParameter.ModelParameterType == ModelParameterType.EmbeddedObject)
                    {
                        this.ImageIndex = 2;
                        this.SelectedImageIndex = 2;
                    }
                    else if (ModelParameter.ModelParameterType == ModelParameterType.Object)
                    {
                        this.ImageIndex = 13;
                        this.SelectedImageIndex = 13;
                    }
                    else
                    {
                        this.ImageIndex = 4;
                        this.SelectedImageIndex = 4;
                    }
                }
            }
        }

        /// <summary>
        /// Children are always rebuilt from scratch. Embedded objects nest their members
        /// recursively, object references list the referenced model only when ShowModelMembers is
        /// set, and any other type ends with no children.
        /// </summary>
        internal void UpdateChildNodes()
        {
            foreach (var node in Nodes.OfType<ModelParameterTreeNode>())
            {
                node.UnloadEventHandlers();
            }

            Nodes.Clear();

            if (modelParameter.ModelParameterType == ModelParameterType.EmbeddedObject)
            {
                foreach (ModelParameter mp in modelParameter.Members)
                {
                    PopulateMember(mp, this);
                }
            }

            if (modelParameter.ModelParameterType == ModelParameterType.Object)
            {
                if (ShowModelMembers)
                {
                    if (modelParameter != null && modelParameter.Model != null)
                    {
                        foreach (ModelParameter mp in modelParameter.Model.Members)
                        {
                            // New children keep ShowModelMembers false, so object references one
                            // level down get a placeholder instead of expanding further; this
                            // keeps the depth bounded when models refer to each other.
                            ModelParameterTreeNode x = new ModelParameterTreeNode(mp, false);
                            Nodes.Add(x);
                            x.UpdateChildNodes();
                        }
                    }
                }
                else
                {
                    Nodes.Add(dummyNode);
                }
            }
        }

        /// <summary>
        /// Read only by UpdateChildNodes, so a change takes effect at the next rebuild.
        /// </summary>
        public bool ShowModelMembers { get; set; }

        /// <summary>
        /// The new node subscribes to its own parameter in its constructor, so it updates itself on
        /// later changes; object-typed members are forced to show the placeholder.
        /// </summary>
        private void PopulateMember(ModelParameter modelParameter, TreeNode parentNode)
        {
            ModelParameterTreeNode node = new ModelParameterTreeNode(modelParameter, displayType: false);

            node.ModelParameter = modelParameter;
            
            parentNode.Nodes.Add(node);

            if (modelParameter.ModelParameterType == ModelParameterType.EmbeddedObject)
            {
                foreach (var innerParam in modelParameter.Members)
                {
                    PopulateMember(innerParam, node);
                }
            }

            if (modelParameter.ModelParameterType == ModelParameterType.Object)
            {

                node.ShowModelMembers = false;
                node.UpdateChildNodes();
            }
        }
    }
}
