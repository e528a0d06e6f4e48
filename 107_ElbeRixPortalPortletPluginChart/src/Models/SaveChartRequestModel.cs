/*
 * Save request body holding the target portlet id and its chart definition.
 */
namespace ElbeRix.Portal.PortletPlugin.Chart.Models
{
    public class SaveChartRequestModel
    {
        public int PortletId { get; set; }
        public ChartDefinitionDataModel Data { get; set; }
    }
}
