/*
 * Plain settings object pairing a queue name with its maximum queue length and retry delay.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Service.Core.Areas.Queue.Model
{
    public class QueueRuntimeSettings
    {
        public string QueueName { get; set; }
        public int MaxQueueLength { get; set; }
        public TimeSpan RetryDelay { get; set; }
    }
}
