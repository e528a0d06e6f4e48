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
			// Saving a Lov also saves its Workflow and Query; deleting a Lov leaves them in place,
			// since other rows may share them.
			References(x => x.Workflow, "WorkflowId").Cascade.SaveUpdate().Nullable();
			References(x => x.Query, "QueryId").Cascade.SaveUpdate().Nullable();
		}
	}
}
