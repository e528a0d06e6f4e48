/*
 * Maps Workflow: an Id, a WorkflowId Guid stored as a string, an output variable and a name.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.NHibernateConfiguration;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
    public class WorkflowMapping : ClassMap<Workflow>
    {
        public WorkflowMapping()
        {
            Id(x => x.Id).Unique();

            Map(x => x.WorkflowId)
                .CustomType<StringBackedGuidUserType>();

            Map(x => x.OutputVariable);

            Map(x => x.Name);
        }
    }
}
