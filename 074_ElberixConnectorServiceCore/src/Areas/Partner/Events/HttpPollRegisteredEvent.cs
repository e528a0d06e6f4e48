/*
 * Logged event type whose payload is a PollRegistration, a small holder around the partner the
 * event concerns.
 */
using Elberix.Connector.Service.Core.Areas.Events;
using Elberix.Connector.Service.Core.Areas.Partner.Model;

namespace Elberix.Connector.Service.Core.Areas.Partner.Events
{
    public class HttpPollRegisteredEvent : LoggedEvent<PollRegistration>
    {
    }

    // ReSharper disable once ClassNeverInstantiated.Global
    public class PollRegistration
    {
        public IPartner Partner { get;set; }
    }
}
