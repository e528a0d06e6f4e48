/*
 * Holds the stored chart for one portlet: title, X-axis column, side flag, axes and series. Its
 * members are virtual so NHibernate can load them lazily through proxies.
 */
using System.Collections.Generic;
using ElbeRix.Portal.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.Chart.DAL.Entities
{
    public class Chart : Entity<int>
    {
        public virtual int PortletId { get; set; }
        public virtual string Title { get; set; }
        public virtual bool LeftSideX { get; set; }
        public virtual string XAxisDataColumn { get; set; }

        public virtual IList<Axis> Axises { get; set; }
        public virtual IList<Serie> Series { get; set; }
    }
}
