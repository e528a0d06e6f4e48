/*
 * Root node that lists the project's models, either grouped under category nodes or flat, and can
 * find and select the node of a given model. RefreshChildren rebuilds every child from
 * Project.Models, passes fullTree on to each ModelTreeNode, and keeps the expanded state.
 * FindAndSelectModelTreeNode searches the direct model children first, then each category subtree
 * depth first, matching by reference. The search only finds nodes created by the last refresh.
 */
using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Root linke node holding all models
    /// </summary>
    internal class ModelTreeNodeRoot : TreeNode
    {
        /// <summary>
        /// Project
        /// </summary>
        public ConnectorProject Project { get; }

        /// <summary>
        /// The constructor falls back to the project when no container is passed.
        /// </summary>
        public IContainer Container { get; set; }

        /// <summary>
        /// Whether to display child categories or models
        /// </summary>
        public bool ShowCategories
        {
            get; set;
        } = true;
        
        /// <summary>
        /// Initializes the node
        /// </summary>
        /// <param name="proj">Current project</param>
        public ModelTreeNodeRoot(ConnectorProject proj, IContainer container = null)
        {
            Project = proj;
            Container = container;

            if (container == null)
            {
                Container = Project;
            }

            Text = "Models";
            ImageIndex = 0;
            SelectedImageIndex = 0;
        }

        /// <summary>
        /// With fullTree false, each ModelTreeNode shows only its name and icon, with no member
        /// children. The expanded state is captured before Clear so it can be restored after the
        /// rebuild.
        /// </summary>
        public void RefreshChildren(bool fullTree = true)
        {
            bool expanded = IsExpanded;
            Nodes.Clear();

            if (ShowCategories)
            {
                UISupport.AddCategories(Project.Categories, true, Project.Models.Cast<ICanBeCategorized>().ToList(), fullTree, this, c => new ModelTreeNode(c as Configuration.Model, false, fullTree));
            }
            else
            {
                foreach (var model in Project.Models)
                {
                    ModelTreeNode node = new ModelTreeNode(model, displayTypes: false, fullTree: fullTree);
                    Nodes.Add(node);
                }
            }

            if (expanded)
            {
                Expand();
            }
        }

        public void FindAndSelectModelTreeNode(Configuration.Model model)
        {
            // Checks model nodes in this category before descending into subcategories, returning
            // the first match or null.
            TreeNode FindModel(CategoryTreeNode categoryTreeNode, Configuration.Model model2)
            {
                foreach (ModelTreeNode child in categoryTreeNode.Nodes.OfType<TreeNodes.ModelTreeNode>())
                {
                    if (child.Model == model2)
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

            foreach (ModelTreeNode child in Nodes.OfType<TreeNodes.ModelTreeNode>())
            {
                if (child.Model == model)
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
