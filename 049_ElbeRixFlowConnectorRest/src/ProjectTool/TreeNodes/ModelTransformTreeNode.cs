using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes
{
    using System.Windows.Forms;

    /// <summary>
    /// Treenode representing a model transform
    /// </summary>
    internal class ModelTransformTreeNode : TreeNode
    {
        /// <summary>
        /// Initializes the node
        /// </summary>
        /// <param name="transform">Model transform represented by this node</param>
        public ModelTransformTreeNode(ElbeRix.Flow.Connector.Rest.Configuration.ModelTransform transform)
        {
            // Transform is fixed at construction, and the text is read from its name once.
            this.Transform = transform;
            this.Text = transform.Name;
            this.ImageIndex = 12;
            this.SelectedImageIndex = 12;
        }

        /// <summary>
        /// Gets the model transform
        /// </summary>
        public ElbeRix.Flow.Connector.Rest.Configuration.ModelTransform Transform { get; }
    }
}
