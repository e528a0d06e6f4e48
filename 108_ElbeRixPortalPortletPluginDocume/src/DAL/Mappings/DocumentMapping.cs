/*
 * Maps Document into the doc schema. Content is stored as varbinary(max), and properties are
 * linked through a DocumentId column; they are deleted with their document or when they are
 * removed from its list.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Mappings
{
    public class DocumentMapping : ClassMap<Document>
    {
        public DocumentMapping()
        {
            Schema("doc");
            Id(x => x.Id).Unique();
            Map(x => x.Title).Length(256);
            Map(x => x.NodeId);
            Map(x => x.MimeType);
            Map(x => x.Content).CustomSqlType("varbinary(max)").Length(int.MaxValue);
            HasMany(x => x.Properties).Cascade.AllDeleteOrphan().KeyColumn("DocumentId");
        }
    }
}
