/*
 * Fluent NHibernate mapping for Command: a unique id, CommandType stored through its enum custom
 * type, and Code.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Enums;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
    public class CommandMapping : ClassMap<Command>
    {
        public CommandMapping()
        {
            Id(x => x.Id).Unique();
            Map(x => x.CommandType).CustomType<CommandType>();
            Map(x => x.Code);
        }
    }
}
