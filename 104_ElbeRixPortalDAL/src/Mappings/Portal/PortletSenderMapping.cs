/*
 * Maps PortletSender to its Id and SenderId; PortletId comes from PortletMapping.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
    public class PortletSenderMapping : ClassMap<PortletSender>
    {
        public PortletSenderMapping()
        {
            Id(x => x.Id).Unique();

            Map(x => x.SenderId);
        }
    }
}
