using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
    using System.Windows.Forms;

    /// <summary>
    /// Treenode representing a category
    /// </summary>
    internal class CategoryTreeNode : TreeNode
    {
        /// <summary>
        /// Initializes the node
        /// </summary>
        /// <param name="category">Category contained in this node</param>
        /// <param name="project">Current project</param>
        public CategoryTreeNode(Category category, ConnectorProject project)
        {
            this.Category = category;
            this.Project = project;
            // Index 20 refers to the owning TreeView's image list. Selected and unselected indexes
            // match, so the icon stays the same when the node is selected.
            this.ImageIndex = 20;
            this.SelectedImageIndex = 20;
            // The text is read from the category once, here.
            this.Text = category.Name;
        }

        /// <summary>
        /// Gets or sets the category's model
        /// </summary>
        public Category Category { get; set; }

        /// <summary>
        /// Current project
        /// </summary>
        public ConnectorProject Project { get; set; }
    }
}
