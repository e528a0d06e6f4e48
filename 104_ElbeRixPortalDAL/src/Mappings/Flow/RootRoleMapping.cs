/*
 * Maps RootRole to the RootRoles table. NHibernate generates the id with its GuidComb strategy,
 * and Roles are the rows that share its RootRoleId.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Flow;

namespace ElbeRix.Portal.DAL.Mappings.Flow
{
    public class RootRoleMapping : ClassMap<RootRole>
    {
        public RootRoleMapping()
        {
            Table("RootRoles");

            Id(x => x.Id).GeneratedBy.GuidComb();
            Map(x => x.Name);

            this.HasMany(x => x.Roles)
                .KeyColumn("RootRoleId");
        }
    }
}
