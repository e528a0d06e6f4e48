/*
 * Logged event type whose payload is the partner itself, with no wrapper.
 */
using Elberix.Connector.Service.Core.Areas.Events;
using Elberix.Connector.Service.Core.Areas.Partner.Model;

namespace Elberix.Connector.Service.Core.Areas.Partner.Events
{
    public class HttpPollUnregisteredEvent : LoggedEvent<IPartner>
    {
    }
}
