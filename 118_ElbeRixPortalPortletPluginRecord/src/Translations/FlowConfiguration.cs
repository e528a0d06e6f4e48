/*
 * Plain holder that links a Guid code to a display name and a flow name.
 */
using System;

namespace ElbeRix.Portal.PortletPlugin.RecordView.Translations
{
    public class FlowConfiguration
    {
        public Guid Code { get; set; }

        public string DisplayName { get; set; }

        public string FlowName { get; set; }
    }
}
