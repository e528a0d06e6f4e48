/*
 * Entity for a box of portlets inside a section: Guid code, titles, size, sort order, header
 * display settings, grid column width, layout, its portlets and its owning section.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.DAL.Entities;
using ElbeRix.Portal.DAL.Enums;

namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class PortletContainer : Entity<int>
    {
        public virtual Guid Code { get; set; }
        public virtual string Title { get; set; }
        public virtual string InternalName { get; set; }
        /// <summary>
        /// Width and Height are short, so they stay within -32768 to 32767.
        /// </summary>
        public virtual short Width { get; set; }
        public virtual short Height { get; set; }
        public virtual int OrderId { get; set; }
        public virtual bool IsHeaderDisabled { get; set; }
        public virtual string HeaderColor { get; set; }
        public virtual string HeaderTextColor { get; set; }
        public virtual int GridColumnWidth { get; set; }
        public virtual PortletContainerLayout Layout { get; set; }
        public virtual IList<Portlet> Portlets { get; set; }
        public virtual Section Section { get; set; }
    }
}
