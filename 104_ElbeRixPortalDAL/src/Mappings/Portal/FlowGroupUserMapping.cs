/*
 * Maps FlowGroupUser's id and user name, with no relations.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
    public class FlowGroupUserMapping : ClassMap<FlowGroupUser>
    {
        public FlowGroupUserMapping()
        {
            Id(x => x.Id)
             .Unique();
            Map(x => x.UserName);
        }
    }
}
