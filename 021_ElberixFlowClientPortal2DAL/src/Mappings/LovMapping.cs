/*
 * Maps Lov with the same Guid id and cascading lookup columns as LovBase, plus configuration, key
 * and value columns; no table name is set, so the table follows the default naming.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Mappings;

using Entities;
using FluentNHibernate.Mapping;
using Elberix.Flow.Client.Portal2.DAL.NHibernateConfiguration;

public class LovMapping : ClassMap<Lov>
{
    public LovMapping() 
    {
        Id(entity => entity.Id).Length(36).GeneratedBy.Guid().Unique().CustomType(typeof(StringBackedGuidUserType));
        Map(x => x.Name);
        Map(x => x.Configuration);
        Map(x => x.Key);
        Map(x => x.Value);
        Map(x => x.IsCascading);
        Map(x => x.CascadingLookupLovId).Length(36).CustomType(typeof(StringBackedGuidNullableUserType));
    }
}
