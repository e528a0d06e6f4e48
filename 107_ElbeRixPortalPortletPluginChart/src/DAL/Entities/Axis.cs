/*
 * Represents one axis of a chart: whether it ends on a tick, its tick interval, and the chart it
 * belongs to.
 */
using ElbeRix.Portal.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.Chart.DAL.Entities
{
    public class Axis : Entity<int>
    {
        public virtual bool EndOnTick { get; set; }
        public virtual int TickInterval { get; set; }
        public virtual Chart Chart { get; set; }
    }
}
