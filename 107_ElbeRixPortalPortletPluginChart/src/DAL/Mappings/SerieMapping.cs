/*
 * Maps the Serie entity with FluentNHibernate into the chart schema. It stores the series' scalar
 * columns and a required ChartId foreign key that links each series to its parent chart.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.PortletPlugin.Chart.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.Chart.DAL.Mappings
{
    public class SerieMapping : ClassMap<Serie>
    {
        public SerieMapping()
        {
            Schema("chart");

            Id(x => x.Id).Unique();
            Map(x => x.Name);
            Map(x => x.Type);
            Map(x => x.DataSetColumn);
            Map(x => x.Colour);
            Map(x => x.Code);
            References(x => x.Chart, "ChartId").Not.Nullable();

        }
    }
}
