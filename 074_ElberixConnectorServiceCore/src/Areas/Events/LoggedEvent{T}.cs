/*
 * Payload-carrying logged event: Publish logs the message against the request context, then
 * delivers the payload to subscribers. The payload-only overload is hidden and rejected at compile
 * time.
 */
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Events
{
    public class LoggedEvent<T> : PubSubEvent<T>, ILoggedEvent
    {
        public ILogger Logger { get; set; }

        /// <summary>
        /// Do not use, use the overload that takes a request context
        /// </summary>
        [System.Obsolete("Use overload that takes IRequestContext", true)]
        public new void Publish(T payload)
        {
        }

        public void Publish(T payload, IRequestContext requestContext, string log = "Occurred")
        {
            // Fails if Logger was never assigned; EventAggregator.GetEvent sets it.
            Logger.LogInformation(requestContext, log);

            base.Publish(payload);
        }
    }
}
