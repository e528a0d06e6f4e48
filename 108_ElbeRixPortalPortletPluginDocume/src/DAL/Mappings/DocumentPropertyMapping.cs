/*
 * Maps DocumentProperty into the doc schema. The key (at most 256 characters) and the value (at
 * most 10000) are both required, and the owning DocumentId column is supplied by DocumentMapping's
 * HasMany.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities;


namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Mappings
{
    public class DocumentPropertyMapping : ClassMap<DocumentProperty>
    {
        public DocumentPropertyMapping()
        {
            Schema("doc");
            Id(x => x.Id).Unique();
            Map(x => x.PropertyKey).Length(256).Not.Nullable();
            Map(x => x.PropertyValue).Length(10000).Not.Nullable();
        }
    }
}
