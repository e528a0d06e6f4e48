/*
 * Maps Axis to the chart.Axis table, with ChartId as a required many-to-one reference to its
 * chart, matching the NOT NULL column that Install creates.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.PortletPlugin.Chart.DAL.Entities;


namespace ElbeRix.Portal.PortletPlugin.Chart.DAL.Mappings
{
    public class AxisMapping : ClassMap<Axis>
    {
        public AxisMapping()
        {
            Schema("chart");
            Id(x => x.Id).Unique();

            Map(x => x.EndOnTick);
            Map(x => x.TickInterval);
            References(x => x.Chart, "ChartId").Not.Nullable();
        }
    }
}
