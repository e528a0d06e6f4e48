/*
 * Maps User to the Users table with id, user name and full name. Password has no mapping, so it is
 * never read or written here. UserRoles are loaded by UserId, and saves and deletes cascade to
 * them.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Flow;

namespace ElbeRix.Portal.DAL.Mappings.Flow
{
    public class UserMapping : ClassMap<User>
    {
        public UserMapping()
        {
            Table("Users");

            Id(x => x.Id).Unique();
            Map(x => x.UserName);
            Map(x => x.FullName);

            this.HasMany(x => x.UserRoles)
                .Cascade.All()
                .KeyColumn("UserId");
        }
    }
}
