/*
 * Entity for one portlet inside a portlet container: Guid code, titles, content and configuration
 * text, type name, sort order and data source type, plus lists of commands, senders, properties,
 * queries and workflows that PortletMapping keys by PortletId and deletes along with the portlet.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.DAL.Enums;

namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class Portlet : Entity<int>
    {
        public virtual Guid Code { get; set; }
        public virtual string Title { get; set; }
        public virtual string InternalName { get; set; }
        public virtual string Content { get; set; }
        public virtual string Configuration { get; set; }
        public virtual string PortletType { get; set; }
        public virtual int OrderId { get; set; }
        public virtual DataSourceType DataSourceType { get; set; }
        public virtual IList<PortletCommand> Commands { get; set; }
        public virtual IList<PortletSender> Senders { get; set; }
        public virtual IList<PortletProperty> Properties { get; set; }
        public virtual IList<Query> Queries { get; set; }
        public virtual IList<Workflow> Workflows { get; set; }
        public virtual PortletContainer PortletContainer { get; set; }
    }
}
