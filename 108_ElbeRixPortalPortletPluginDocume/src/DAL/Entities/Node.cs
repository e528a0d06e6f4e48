/*
 * A folder in the document tree. The nullable ParentId refers to its parent node, and each node
 * owns its child nodes, its documents and its flow group links, along with a title and a hierarchy
 * path.
 */
using System.Collections.Generic;
using ElbeRix.Portal.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities
{
    public class Node : Entity<int>
    {
        public virtual int? ParentId { get; set; }
        public virtual string Title { get; set; }
        public virtual string HierarchyPath { get; set; }
        public virtual IList<Node> Nodes { get; set; }
        public virtual IList<Document> Documents { get; set; }
        public virtual IList<FlowGroupDocMan> FlowGroups { get; set; }
    }
}
