/*
 * Plain data holder that pairs a Guid code with a group name and has no behavior.
 */
using ElbeRix.Portal.Interfaces;
using System;
using System.Web;

namespace ElbeRix.Portal.PortletPlugin.RecordView.Translations
{
    public class GroupHeader
    {
        public Guid Code { get; set; }

        public string GroupName { get; set; }

    }
}
