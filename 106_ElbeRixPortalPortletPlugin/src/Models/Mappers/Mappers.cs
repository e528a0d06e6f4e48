/*
 * Plain data holders with no behaviour: a portlet id with its order, a flow configuration keyed by
 * a Guid, and a mapping from a column name to a database column, keyed by a Guid and carrying a
 * display name.
 */
using System;

namespace ElbeRix.Portal.PortletPlugin.Models.Mappers
{
    public class AssociatedPortlet
    {
        public int PortletId { get; set; }
        public int Order { get; set; }
    }

    public class FlowConfiguration
    {
        public Guid Code { get; set; }
        public string DisplayName { get; set; }
        public Interfaces.Workflow CustomFlow { get; set; }
    }

    public class Mapper
    {
        public Guid Code { get; set; }
        public string ColumnName { get; set; }
        public string DatabaseColumn { get; set; }
        public string DisplayName { get; set; }
        public string Lov { get; set; }
    }
}
