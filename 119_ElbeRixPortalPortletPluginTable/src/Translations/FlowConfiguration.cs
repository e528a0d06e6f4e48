/*
 * Carries a flow's Guid code together with its display name and flow name as plain settable
 * properties.
 */
using System;

namespace ElbeRix.Portal.PortletPlugin.Table.Translations
{
    public class FlowConfiguration
    {
        public Guid Code { get; set; }
        public String DisplayName { get; set; }
        public String FlowName { get; set; }
    }
}
