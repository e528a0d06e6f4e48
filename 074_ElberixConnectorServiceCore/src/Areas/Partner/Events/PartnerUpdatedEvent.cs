/*
 * Logged event type with a partner payload; all behaviour comes from the base event class.
 */
using Elberix.Connector.Service.Core.Areas.Events;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;

namespace Elberix.Connector.Service.Core.Areas.Partner.Events
{
    public class PartnerUpdatedEvent : LoggedEvent<IPartner>
    {
    }
}
