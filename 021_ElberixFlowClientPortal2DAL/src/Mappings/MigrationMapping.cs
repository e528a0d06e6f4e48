/*
 * Maps Migration entities to the Migration table, holding only an id and a migration timestamp.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Mappings;

using Entities;
using FluentNHibernate.Mapping;

public class MigrationMapping : ClassMap<Migration>
{
    public MigrationMapping() 
    {
        Table("Migration");
        Id(x => x.Id).Unique();
        Map(x => x.MigrationTimeStamp);
    }
}
