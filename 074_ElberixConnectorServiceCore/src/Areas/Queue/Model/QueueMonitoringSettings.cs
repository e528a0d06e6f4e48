/*
 * Settings object holding a queue name, two logging flags and three log paths.
 */
using System.ComponentModel.DataAnnotations;

namespace Elberix.Connector.Service.Core.Areas.Queue.Model
{
    public class QueueMonitoringSettings
    {
        public string QueueName { get; set; }
        public bool LogIncomingMessages { get; set; }
        public bool LogOutgoingMessages { get; set; }

        /// <summary>
        /// Data-annotation validation rejects null and empty values here; the incoming and outgoing
        /// paths carry no such rule.
        /// </summary>
        [Required(AllowEmptyStrings = false, ErrorMessage = "You must provide a base path for storing logs, i.e. C:\\logs")]
        public string BasePath { get; set; }
        public string IncomingMessagesPath { get; set; }
        public string OutgoingMessagesPath { get; set; }
    }
}
