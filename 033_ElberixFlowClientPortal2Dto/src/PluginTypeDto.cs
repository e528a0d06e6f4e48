namespace Elberix.Flow.Client.Portal2.Dto
{
    /// <summary>
    /// Plugin codes, as stored in a portlet's PortletType; each value is the text of its own field
    /// name.
    /// </summary>
    public class PluginTypeDto
    {
        public static string LineChart = nameof(LineChart);
        public static string Map = nameof(Map);
        public static string PieChart = nameof(PieChart);
        public static string RecordView = nameof(RecordView);
    }
}
