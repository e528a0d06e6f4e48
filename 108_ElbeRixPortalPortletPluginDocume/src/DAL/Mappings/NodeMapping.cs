/*
 * Maps Node into the doc schema. Child nodes, documents and flow group links are one-to-many
 * collections keyed by ParentId, NodeId and NodeId respectively, all set to cascade with
 * delete-orphan. As a result, deleting a node also removes its whole subtree, together with the
 * documents and links at every level.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Mappings
{
    public class NodeMapping : ClassMap<Node>
    {
        public NodeMapping()
        {
            Schema("doc");
            Id(x => x.Id).Unique();
            Map(x => x.Title).Length(256);
            Map(x => x.ParentId);
            Map(x => x.HierarchyPath).Length(256);
            HasMany(x => x.Nodes).Cascade.AllDeleteOrphan().KeyColumn("ParentId");
            HasMany(x => x.Documents).Cascade.AllDeleteOrphan().KeyColumn("NodeId");
            HasMany(x => x.FlowGroups).Cascade.AllDeleteOrphan().KeyColumn("NodeId");
        }
    }
}
