/*
 * Pub/sub event that logs through Logger with the request context and then publishes. The
 * parameterless Publish is hidden and marked obsolete as an error, so every caller must pass a
 * request context.
 */
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Events
{
    public class LoggedEvent : PubSubEvent, ILoggedEvent
    {
        public ILogger Logger { get; set; }

        /// <summary>
        /// Do not use, use the overload that takes a request context
        /// </summary>
        [System.Obsolete("Use overload that takes IRequestContext", true)]
        public new void Publish()
        {
        }

        public void Publish(IRequestContext requestContext, string log = "Occurred")
        {
            // Logger must be assigned first; EventAggregator.GetEvent does this when it creates
            // the event.
            Logger.LogInformation(requestContext, log);

            base.Publish();
        }
    }
}
