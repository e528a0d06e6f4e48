/*
 * Push notification event about a portlet, identified by internal name, id and type. It carries an
 * action, timestamp, message header and content, and a list of readers that starts empty.
 */
using ElbeRix.Portal.Web.Requests;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.PushNotifications
{
    public class PushEventModel
    {
        public PushEventModel()
        {
            Readers = new List<Reader>();
        }
        public string PortletInternalName { get; set; }
        public int PortletId { get; set; }
        public string PortletType { get; set; }
        public string Action { get; set; }
        public DateTime Timestamp { get; set; }
        public string MessageHeader { get; set; }
        public string MessageContent { get; set; }
        public List<Reader> Readers { get; set; }
    }
}
