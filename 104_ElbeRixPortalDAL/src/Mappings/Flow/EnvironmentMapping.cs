/*
 * Maps Environments with id, name and workflow path. Languages is loaded as a one-to-many whose
 * rows are matched on their EnvironmentId column.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Flow;

namespace ElbeRix.Portal.DAL.Mappings.Flow
{
    public class EnvironmentMapping : ClassMap<Environments>
    {
        public EnvironmentMapping()
        {
            Id(x => x.Id)
              .Unique();
            Map(x => x.Name);
            Map(x => x.WorkflowPath);

            HasMany(x => x.Languages)
            .KeyColumn("EnvironmentId");

        }

    }
}
