/*
 * Inbox view model with a Guid identifier, strings for icon, description, colour and title, and a
 * list of executions that starts null.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu
{
    public class WebInboxConfiguration
    {
        public Guid Identifier { get; set; }
        public string IconString { get; set; }
        public string Description { get; set; }
        public string Color { get; set; }
        public string Title { get; set; }
        public List<WebExecutionInfo> WebExecutionInfos { get; set; }
    }
}
