/*
 * Maps SessionPasswords: the string id plus the domain, password, user name and token columns,
 * with no relations.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Flow;

namespace ElbeRix.Portal.DAL.Mappings.Flow
{
    public class SessionPasswordsMapping : ClassMap<SessionPasswords>
    {
        public SessionPasswordsMapping()
        {
            Id(x => x.Id).Unique();
            Map(x => x.Domain);
            Map(x => x.Password);
            Map(x => x.UserName);
            Map(x => x.Token);
        }
    }
}
