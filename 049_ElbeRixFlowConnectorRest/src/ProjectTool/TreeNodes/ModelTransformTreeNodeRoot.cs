/*
 * Root node that lists the project's model transforms, either grouped under category nodes or as a
 * flat list, and can find and select the node of a given transform. RefreshChildren rebuilds every
 * child from Project.ModelTransforms and keeps the expanded state. FindAndSelectModelTreeNode
 * searches the direct transform children first, then each category subtree depth first. The search
 * only sees nodes built by the last refresh, so a newly added transform can be found only after
 * RefreshChildren has run.
 */
using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
    using System.Linq;
    using System.Windows.Forms;


    /// <summary>
    /// Root linke node holding all model transformations
    /// </summary>
    internal class ModelTransformTreeNodeRoot : TreeNode
    {
        /// <summary>
        /// Project
        /// </summary>
        public ConnectorProject Project { get; }

        /// <summary>
        /// Whether to display child categories or models
        /// </summary>
        public bool ShowCategories
        {
            // Read only by RefreshChildren; changing it has no visible effect until the next
            // refresh.
            get; set;
        } = true;

        /// <summary>
        /// Initializes the node
        /// </summary>
        /// <param name="proj">Current project</param>
        public ModelTransformTreeNodeRoot(ConnectorProject proj)
        {
            Project = proj;
            Text = "Model transformations";
            ImageIndex = 0;
            SelectedImageIndex = 0;
        }

        public void RefreshChildren()
        {
            // The expanded state is captured before Clear so the root can be re-expanded after its
            // children are replaced.
            bool expanded = IsExpanded;
            Nodes.Clear();

            if (ShowCategories)
            {
                // The factory turns each categorized item back into a transform with an "as" cast
                // and wraps it in a leaf node.
                UISupport.AddCategories(Project.Categories, true, Project.ModelTransforms.Cast<ICanBeCategorized>().ToList(), true, this, c => new ModelTransformTreeNode(c as Configuration.ModelTransform));
            }
            else
            {
                foreach (var model in Project.ModelTransforms)
                {
                    ModelTransformTreeNode node = new ModelTransformTreeNode(model);
                    Nodes.Add(node);
                }
            }

            if (expanded)
            {
                Expand();
            }
        }

        public void FindAndSelectModelTreeNode(Configuration.ModelTransform model)
        {
            // Checks transform nodes in this category before descending into subcategories,
            // returning the first match by reference, or null when the subtree has none.
            TreeNode FindModel(CategoryTreeNode categoryTreeNode, Configuration.ModelTransform model2)
            {
                foreach (ModelTransformTreeNode child in categoryTreeNode.Nodes.OfType<TreeNodes.ModelTransformTreeNode>())
                {
                    if (child.Transform == model2)
                    {
                        return child;
                    }
                }

                foreach (CategoryTreeNode child in categoryTreeNode.Nodes.OfType<CategoryTreeNode>())
                {
                    TreeNode node = FindModel(child, model2);

                    if (node != null)
                    {
                        return node;
                    }
                }

                return null;
            }

            // A node not attached to a TreeView has no selection to set, so nothing happens.
            if (TreeView == null)
            {
                return;
            }

            foreach (ModelTransformTreeNode child in Nodes.OfType<TreeNodes.ModelTransformTreeNode>())
            {
                if (child.Transform == model)
                {
                    TreeView.SelectedNode = child;
                    return;
                }
            }

            foreach (CategoryTreeNode child in Nodes.OfType<CategoryTreeNode>())
            {
                TreeNode node = FindModel(child, model);

                if (node != null)
                {
                    TreeView.SelectedNode = node;
                    return;
                }
            }
        }
    }
}
