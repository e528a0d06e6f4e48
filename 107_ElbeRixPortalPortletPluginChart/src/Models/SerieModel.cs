/*
 * One series as the editor sees it. DataColumn maps to Serie.DataSetColumn, and Code keeps the
 * series' identity across saves.
 */
using System;

namespace ElbeRix.Portal.PortletPlugin.Chart.Models
{
    public class SerieModel
    {
        public string Name { get; set; }
        public string DataColumn { get; set; }
        public int Type { get; set; }
        public string Colour { get; set; }
        public Guid Code { get; set; }
    }
}
