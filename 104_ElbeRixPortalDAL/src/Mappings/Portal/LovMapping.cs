using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Enums;
using System;
using System.Linq;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
	public class LovMapping : ClassMap<Lov>
	{
		public LovMapping()
		{
			Id(x => x.Id).Unique();
			Map(x => x.Code).Length(256).Not.Nullable();
			Map(x => x.LovText).Length(256).Not.Nullable();
			Map(x => x.LovValue).Length(256).Not.Nullable();
			Map(x => x.DataSourceType).CustomType<DataSourceType>();
			// Cascade all means saving or deleting a Lov also saves or deletes its Workflow and
			// Query, even where other rows share them.
			References(x => x.Workflow, "WorkflowId").Cascade.All().Nullable();
			References(x => x.Query, "QueryId").Cascade.All().Nullable();
		}
	}
}
