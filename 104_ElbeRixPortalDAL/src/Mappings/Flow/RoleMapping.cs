/*
 * Maps Role to the Roles table, including its links to user assignments, child roles, the root
 * role and the parent role.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Flow;

namespace ElbeRix.Portal.DAL.Mappings.Flow
{
    public class RoleMapping : ClassMap<Role>
    {
        public RoleMapping()
        {
            Table("Roles");

            Id(x => x.Id).Unique();
            Map(x => x.RootRoleId);
            Map(x => x.ParentRoleId);
            Map(x => x.Name);
            Map(x => x.Description);

            // Cascade.All means that saving or deleting a role also saves or deletes its user
            // assignments, which are found by RoleId.
            this.HasMany(x => x.UserRoles)
                .Cascade.All()
                .KeyColumn("RoleId");

            // Child roles are found by ParentRoleId and cascade the same way, so deleting a role
            // also deletes the roles beneath it.
            this.HasMany(x => x.Roles1)
                .Cascade.All()
                .KeyColumn("ParentRoleId");

            // Many-to-one relationships
            this.References(x => x.RootRole, "RootRoleId").Not.Nullable();
            // Nullable to match the Guid? ParentRoleId, because a role without a parent stores
            // null in this column.
            this.References(x => x.ParentRole, "ParentRoleId").Nullable();
        }
    }
}
