/*
 * Unlike the other mappings, this one makes no Schema call, so the table stays in the connection's
 * default schema; NodeId is the same column Node.FlowGroups uses as its key.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Mappings
{
    public class FlowGroupDocManMapping : ClassMap<FlowGroupDocMan>
    {
        public FlowGroupDocManMapping()
        {
            Id(x => x.Id).Unique();
            Map(x => x.FlowGroupId);
            Map(x => x.NodeId);
        }
    }
}
