/*
 * Carries one series type's numeric id and display name for JSON output.
 */
namespace ElbeRix.Portal.PortletPlugin.Chart.Models
{
    public class SerieTypeModel
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
