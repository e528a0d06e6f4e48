/*
 * Maps FlowGroupRole's id, flow group Guid and role id as plain columns, with no reference to a
 * role entity.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
    public class FlowGroupRoleMapping : ClassMap<FlowGroupRole>
    {
        public FlowGroupRoleMapping()
        {
            Id(x => x.Id)
             .Unique();
            Map(x => x.FlowGroupId);
            Map(x => x.RoleId);
        }
    }
}
