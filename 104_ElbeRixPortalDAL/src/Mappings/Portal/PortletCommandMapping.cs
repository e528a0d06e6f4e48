/*
 * Maps PortletCommand to its Id and CommandId; PortletId comes from PortletMapping.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
    public class PortletCommandMapping : ClassMap<PortletCommand>
    {
        public PortletCommandMapping()
        {
            Id(x => x.Id).Unique();

            Map(x => x.CommandId);
        }
    }
}
