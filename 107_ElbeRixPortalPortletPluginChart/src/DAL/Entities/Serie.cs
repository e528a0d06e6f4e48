/*
 * Represents one data series of a chart: type number, name, data column, colour, owning chart, and
 * the Guid Code that keys its translated name.
 */
using System;
using ElbeRix.Portal.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.Chart.DAL.Entities
{
    public class Serie : Entity<int>
    {
        public virtual int Type { get; set; }
        public virtual string Name { get; set; }
        public virtual string DataSetColumn { get; set; }
        public virtual string Colour { get; set; }
        public virtual Chart Chart { get; set; }
        public virtual Guid Code { get; set; }
    }
}
