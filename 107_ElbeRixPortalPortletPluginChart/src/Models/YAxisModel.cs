/*
 * The single Y axis of an edited chart, stored as one Axis row.
 */
namespace ElbeRix.Portal.PortletPlugin.Chart.Models
{
    public class YAxisModel
    {
        public bool EndOnTick {get;set;}
        public int TickInterval { get; set; }
    }
}
