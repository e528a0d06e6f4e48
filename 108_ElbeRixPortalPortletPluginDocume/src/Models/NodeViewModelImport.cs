/*
 * Recursive tree shape that imported JSON is parsed into. Children nest under Nodes and carry no
 * ids.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Models
{
    public class NodeViewModelImport
    {
        public string Title { get; set; }
        public string HierarchyPath { get; set; }

        public IList<NodeViewModelImport> Nodes { get; set; }
    }
}
