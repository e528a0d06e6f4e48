/*
 * Maps Chart to the chart.Chart table and its two child collections, each keyed by ChartId.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.PortletPlugin.Chart.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.Chart.DAL.Mappings
{
    public class ChartMapping : ClassMap<Entities.Chart>
    {
        public ChartMapping()
        {
            Schema("chart");
            Id(x => x.Id).Unique();

            Map(x => x.Title);
            Map(x => x.PortletId);
            Map(x => x.LeftSideX);
            Map(x => x.XAxisDataColumn);
            // The collections load lazily. Inverse means the child sets ChartId, and
            // all-delete-orphan makes deleting a chart delete its children.
            HasMany(x => x.Series).KeyColumn("ChartId").LazyLoad().Cascade.AllDeleteOrphan().Inverse();
            HasMany(x => x.Axises).KeyColumn("ChartId").LazyLoad().Cascade.AllDeleteOrphan().Inverse();
        }
    }
}
