/*
 * Models a lane as a Guid Code plus a Title string.
 */
using System;

namespace ElbeRix.Portal.PortletPlugin.ProcessOverview.Translations
{
    public class Lane
    {
        public Guid Code { get; set; }
        public string Title { get; set; }

    }
}
