using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Flow;

namespace ElbeRix.Portal.DAL.Mappings.Flow
{
    public class UserRoleMapping : ClassMap<UserRole>
    {
        public UserRoleMapping()
        {
            Table("UserRoles");

            // The three key columns are also mapped as plain properties.
            CompositeId()
                .KeyProperty(x => x.UserId, "UserId")
                .KeyProperty(x => x.RoleId, "RoleId")
                .KeyProperty(x => x.EnvironmentId, "EnvironmentId");

            Map(x => x.UserId);
            Map(x => x.EnvironmentId);
            Map(x => x.RoleId);
            // Cascade.SaveUpdate on the environment reference also persists the referenced
            // environment through this assignment, but never deletes it.
            this.References(x => x.EnvironMent, "EnvironmentId").Cascade.SaveUpdate();
        }
    }
}
