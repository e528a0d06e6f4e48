/*
 * Logged event type carrying a partner as its payload; it adds no members of its own.
 */
using Elberix.Connector.Service.Core.Areas.Events;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;

namespace Elberix.Connector.Service.Core.Areas.Partner.Events
{
    public class PartnerAddedEvent : LoggedEvent<IPartner>
    {
    }
}
