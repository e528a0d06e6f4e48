/*
 * Converts a chart portlet's stored definition to and from a JSON string so it can be carried
 * between portals. Export looks up the chart by portlet id, copies it with its axes and series
 * into the nested ChartExport, AxisExport and SerieExport classes, and serializes that with
 * Json.NET. Import reverses this: it builds a new Chart for the given portlet and attaches each
 * exported axis and series to it. ShouldImport and ShouldExport accept only the portlet type
 * "Chart", and CleanAll deletes every stored chart.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.PortletPlugin.Chart.DAL.Entities;
using ElbeRix.Portal.PortletPlugin.Chart.DAL.Repositories;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Services.ImportExport;
using Newtonsoft.Json;

namespace ElbeRix.Portal.PortletPlugin.Chart
{
    public class ChartImportExportPlugin : IPortletImportExport
    {
        /// <summary>
        /// JSON shape of one exported chart. Json.NET uses the property names as keys, so renaming
        /// any of them stops older exported data from reading back.
        /// </summary>
        internal class ChartExport
        {
            /// <summary>
            /// Export writes this, but Import ignores it and uses its own portletId argument, so a
            /// definition can be loaded into a different portlet.
            /// </summary>
            public int PortletId { get; set; }
            public string Title { get; set; }
            public bool LeftSideX { get; set; }
            public string XAxisDataColumn { get; set; }
            public IList<AxisExport> Axises { get; set; }
            public IList<SerieExport> Series { get; set; }
        }

        internal class AxisExport
        {
            public bool EndOnTick { get; set; }
            public int TickInterval { get; set; }
        }

        internal class SerieExport
        {
            public int Type { get; set; }
            public string Name { get; set; }
            public string DataSetColumn { get; set; }
            public string Colour { get; set; }
        }

        /// <summary>
        /// ShouldImport and ShouldExport compare against this with exact, case-sensitive string
        /// equality.
        /// </summary>
        private const string PortletType = "Chart";

        private readonly ChartUnitOfWork _chartUnitOfWork;
        private readonly PortalUnitOfWork _portalUnitOfWork;

        public ChartImportExportPlugin(ChartUnitOfWork chartUnitOfWork, PortalUnitOfWork portalUnitOfWork)
        {
            _chartUnitOfWork = chartUnitOfWork;
            _portalUnitOfWork = portalUnitOfWork;
        }

        public void CleanAll()
        {
            //delete all entities of this plugin
            foreach (var chart in _chartUnitOfWork.ChartsRepository.Get().ToList())
            {
                // ChartMapping cascades a chart delete to its series and axes.
                _chartUnitOfWork.ChartsRepository.Delete(chart);
            }
        }

        public void Import(int portletId, string pluginData)
        {
            // Null or empty data adds nothing, which is also what Export returns for a portlet
            // with no chart.
            if (string.IsNullOrEmpty(pluginData)) return;

            var chartExport = JsonConvert.DeserializeObject<ChartExport>(pluginData);

            var chart = new DAL.Entities.Chart
                {
                    PortletId = portletId,
                    Title = chartExport.Title,
                    LeftSideX = chartExport.LeftSideX,
                    XAxisDataColumn = chartExport.XAxisDataColumn
                };
            // The chart is added before its children. Each child links to it through its Chart
            // property, because the mapping makes the child side own ChartId.
            _chartUnitOfWork.ChartsRepository.Add(chart);

            foreach (var serie in chartExport.Series)
            {
                _chartUnitOfWork.SeriesRepository.Add(new Serie
                    {
                        Chart = chart,
                        Colour = serie.Colour,
                        DataSetColumn = serie.DataSetColumn,
                        Name = serie.Name,
                        Type = serie.Type
                    });
            }

            foreach (var axis in chartExport.Axises)
            {
                _chartUnitOfWork.AxisRepository.Add(new Axis
                    {
                        Chart = chart,
                        EndOnTick = axis.EndOnTick,
                        TickInterval = axis.TickInterval
                    });
            }
        }

        public string Export(int portletId)
        {
            // FirstOrDefault takes the first chart for the portlet, so several matches raise no
            // exception; no match falls through to string.Empty.
            var chart = _chartUnitOfWork.ChartsRepository.Get().FirstOrDefault(x => x.PortletId == portletId);

            if (chart != null)
            {
                // Axises and Series are lazily loaded collections, and they are read here while
                // the export lists are built.
                var chartExport = new ChartExport
                    {
                        PortletId = chart.PortletId,
                        Title = chart.Title,
                        LeftSideX = chart.LeftSideX,
                        XAxisDataColumn = chart.XAxisDataColumn,
                        Axises = chart.Axises.Select(axis => new AxisExport
                            {
                                EndOnTick = axis.EndOnTick,
                                TickInterval = axis.TickInterval
                            }).ToList(),
                        Series = chart.Series.Select(serie => new SerieExport
                            {
                                Colour = serie.Colour,
                                DataSetColumn = serie.DataSetColumn,
                                Name = serie.Name,
                                Type = serie.Type
                            }).ToList()
                    };

                return JsonConvert.SerializeObject(chartExport);
            }
                
            // An empty string means there is no chart to export; Import treats it as nothing to
            // do.
            return string.Empty;
        
        }

        public bool ShouldImport(string portletType)
        {
            return portletType == PortletType;
        }

        public bool ShouldExport(string portletType)
        {
            return portletType == PortletType;
        }
    }
}
