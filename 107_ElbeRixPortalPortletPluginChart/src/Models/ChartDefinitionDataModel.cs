/*
 * Chart definition exchanged with the editor: GetChartForEditController sends it, and
 * SaveChartController receives it inside SaveChartRequestModel.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Chart.Models
{
    public class ChartDefinitionDataModel
    {
        public string Title {get;set;}
        public bool LeftSideX { get; set; }
        public string XAxis {get;set;}
        public YAxisModel YAxis {get;set;}
        public List<SerieModel> Series {get;set;}
    }
}
