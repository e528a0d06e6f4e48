/*
 * Receives a batch of push events over HTTP and broadcasts them to every client connected to the
 * notification hub. Events are matched to portlets by comparing each event's portlet internal name
 * with the unique identifiers in the portlet repository. If any event has the action
 * "SendMessage", the whole event list is broadcast. Otherwise only the matched portlet ids are
 * sent, and nothing is sent when no portlet matches.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Web.Api.Models.Notification;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Notifications
{
    [ApiController]
    public class NotificationsController : ControllerBase
    {
        /// <summary>
        /// Hub context used to send the "pushEvents" message to every connected client.
        /// </summary>
        private readonly IHubContext<NotificationHub> hub;
        /// <summary>
        /// Unit of work whose portlet repository turns event portlet names into portlet ids.
        /// </summary>
        private readonly IPortalUnitOfWork portalUnitOfWork;

        public NotificationsController(IHubContext<NotificationHub> hub,
                                       IPortalUnitOfWork portalUnitOfWork)
        {
            this.hub = hub ?? throw new ArgumentNullException(nameof(hub));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        [HttpPost("api/pushEvents")]
        public void Post([FromBody] PushEventCommand pushEventCommand)
        {
            // A null command or an empty event list ends the request before any repository lookup
            // or broadcast.
            if (pushEventCommand == null || pushEventCommand.PushEventModels.Count <= 0)
            {
                return;
            }

            //To keep only portlets with unique identifier
            var uniqueIdentifiers = pushEventCommand.PushEventModels
                                                    .Where(x => !string.IsNullOrEmpty(x.PortletInternalName))
                                                    .Select(x => x.PortletInternalName)
                                                    .ToList();

            //To get portlets based on their uniqueIdentifier
            var portletIds = portalUnitOfWork.PortletRepository.Get()
                                             .Where(x => uniqueIdentifiers.Contains(x.UniqueIdentifier))
                                             .Select(x => x.Id)
                                             .ToList();

            //Handling push action of type SendMessage by sending its payload to all clients of a service
            if (pushEventCommand.PushEventModels.Any(m => m.Action == "SendMessage"))
            {
                // One SendMessage event is enough to send the full batch. The early return means
                // the matched portlet ids are not sent in that case.
                hub.Clients.All.SendAsync("pushEvents", pushEventCommand.PushEventModels);
                return;
            }

            //Sending pushEvents to clients identified by unique identifier
            if (portletIds.Count > 0)
            {
                // Example: events naming portlets "a" and "b", where only "a" exists as a unique
                // identifier, send a one-element list holding the id of "a".
                hub.Clients.All.SendAsync("pushEvents", portletIds);
            }
        }
    }
}
