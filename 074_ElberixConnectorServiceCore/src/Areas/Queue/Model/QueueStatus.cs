/*
 * Status object whose defaults, before any assignment, accept messages with a 100 ms preferred
 * delay.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Queue.Model
{
    public class QueueStatus
    {
        public bool AcceptsMessages { get; set; } = true;
        public TimeSpan PreferredDelay { get; set; } = TimeSpan.FromMilliseconds(100);

        public string StatusMessage { get; set; }
    }
}
