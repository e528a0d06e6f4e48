/*
 * Maps portal settings as key-value rows, both required, with the key up to 256 and the value up
 * to 10000 characters.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Mappings;

using FluentNHibernate.Mapping;
using Entities;

public class PortalPropertyMapping : ClassMap<PortalProperty>
{
    public PortalPropertyMapping() 
    {
        Cache.ReadWrite();
        Id(x => x.Id).Unique();
        Map(x => x.PropertyKey).Length(256).Not.Nullable();
        Map(x => x.PropertyValue).Length(10000).Not.Nullable();
    }
}
