/*
 * Fluent NHibernate mapping for FlowGroupTab: a unique id plus TabId and RolePath columns.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
	public class FlowGroupTabMapping : ClassMap<FlowGroupTab>
	{
		public FlowGroupTabMapping()
		{
			Id(x => x.Id).Unique();
			Map(x => x.TabId);
			Map(x => x.RolePath);
		}
	}
}
