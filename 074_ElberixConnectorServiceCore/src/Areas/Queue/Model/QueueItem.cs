using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared;
using System;

namespace Elberix.Connector.Service.Core.Areas.Queue.Model
{
    /// <summary>
    /// Represents a queue item.
    /// </summary>
    public abstract class QueueItem<T> where T : MessageBase
    {
        /// <summary>
        /// Null until first read or set, which lets the id be generated lazily.
        /// </summary>
        private Guid? queueItemId;

        /// <summary>
        /// Correlation id from the inner message.
        /// </summary>
        public Guid CorrelationId
        {
            // Throws if Message is null, since the value is always read from the message.
            get => Message.CorrelationId;
        }

        /// <summary>
        /// Id of the queue item. If not updated manually, generated when fetching the property.
        /// </summary>
        public Guid QueueItemId { get => queueItemId ??= Guid.NewGuid(); set => queueItemId = value; }
        
        /// <summary>
        /// Defaults to Guid.Empty unless assigned.
        /// </summary>
        public Guid SynchronizationId { get; set; }

        /// <summary>
        /// Performs validation against the source message.
        /// </summary>
        public MessageValidationResults Validate() => Message.Validate();

        /// <summary>
        /// Gets or sets the message being sent to the queue.
        /// </summary>
        public T Message { get; set; }
        /// <summary>
        /// Gets or sets request context being sent to the queue.
        /// </summary>
        public IRequestContext RequestContext { get; set; }
    }
}
