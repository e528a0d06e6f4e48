/*
 * Maps portlets, each tied to a container by PortletContainerId, with a required title and type
 * string, colours, configuration, order and size.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Mappings;

using Entities;
using FluentNHibernate.Mapping;
using Enums;

public class PortletMapping : ClassMap<Portlet>
{
    public PortletMapping() 
    {
        Cache.ReadWrite();
        Id(x => x.Id).Unique();
        Map(x => x.Title).Length(256).Not.Nullable();
        Map(x => x.UniqueIdentifier).Length(256);
        Map(x => x.PortletType).Length(256).Not.Nullable();
        Map(x => x.HeaderColor);
        Map(x => x.HeaderTextColor);
        Map(x => x.Configuration);
        Map(x => x.OrderId);
        Map(x => x.PortletContainerId);
        Map(x => x.Size);
        // The state is stored as its numeric enum value.
        Map(x => x.PortletState).CustomType<PortletState>();
    }
}
