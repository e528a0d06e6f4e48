namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Models
{
    /// <summary>
    /// this is node object.
    /// </summary>
    public class NodeViewModel
    {
        /// <summary>
        /// this is unique number of node
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// this is text value of node.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// This tell that node have selected value and show on tree node.
        /// </summary>
        public bool HasChildren { get; set; }

        /// <summary>
        /// this has image attached to node with folder or index.
        /// </summary>
        public string spriteCssClass { get; set; }

        /// <summary>
        /// this function set the icon for node on grid.
        /// </summary>
        public NodeViewModel()
        {
            // This is the default icon class. DocumentManagementTreeStackService replaces it with
            // "rootFolder" on every node when the request has no Id.
            this.spriteCssClass = "folder";
        }
    }
}
