/*
 * Maps LovBase onto the Lov table with a name, a cascading flag and an optional cascading lookup
 * reference.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Mappings;

using Entities;
using FluentNHibernate.Mapping;
using Elberix.Flow.Client.Portal2.DAL.NHibernateConfiguration;

public class LovBaseMapping : ClassMap<LovBase>
{
    public LovBaseMapping() 
    {
        Table("Lov");
        // 36 is the length of a Guid in its standard hyphenated text form, and NHibernate
        // generates a new Guid for an unsaved entity.
        Id(entity => entity.Id).Length(36).GeneratedBy.Guid().Unique().CustomType(typeof(StringBackedGuidUserType));
        Map(x => x.Name);
        Map(x => x.IsCascading);
        Map(x => x.CascadingLookupLovId).Length(36).CustomType(typeof(StringBackedGuidNullableUserType));
    }
}
