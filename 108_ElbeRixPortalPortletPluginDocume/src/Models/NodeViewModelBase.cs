namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Models
{
    /// <summary>
    /// this NodeViewModelBase class only set model of node with parameters string, bool and int.
    /// </summary>
    public class NodeViewModelBase
    {
        /// <summary>
        /// Unique identifier for the node.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Name of the node.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Boolean for set Selecetd node array on treeview.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
