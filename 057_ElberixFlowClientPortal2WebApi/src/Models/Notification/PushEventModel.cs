/*
 * One push event aimed at a portlet by id and internal name, with an action plus message header
 * and content.
 */
namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Notification
{
    public class PushEventModel
    {
        public string PortletInternalName { get; set; }

        public string Action { get; set; }

        public int PortletId { get; set; }

        public string MessageHeader { get; set; }

        public string MessageContent { get; set; }
    }
}
