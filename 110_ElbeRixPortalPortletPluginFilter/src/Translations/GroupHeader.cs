/*
 * Holds a group header's Code and GroupName as read from a portlet's groupHeaders JSON.
 */
using System;

namespace ElbeRix.Portal.PortletPlugin.Filter.Translations
{
    public class GroupHeader
    {
        public Guid Code { get; set; }
        public string GroupName { get; set; }
    }
}
