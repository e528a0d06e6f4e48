using System.Collections.Generic;
using System.Threading;
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Queue.Services;

namespace Elberix.Connector.Service.Core.Areas.Management
{
    /// <summary>
    /// The queue service manager manages the queues.
    /// It also reads the queue monitoring settings from the repository and creates the initial settings if they do not yet exist.
    /// </summary>
    public class QueueServiceManager : IQueueServiceManager
    {
        /// <inheritdoc />
        public List<IQueueService> QueueServices { get; }
        
        /// <summary>
        /// The initializer iterates through all the queues and creates the initial monitoring settings.
        /// </summary>
        /// <param name="services"></param>
        /// <param name="monitoringSettingsRepository"></param>
        public QueueServiceManager(IEnumerable<IQueueService> services, 
            IQueueMonitoringSettingsRepository monitoringSettingsRepository)
        {
            // Copied so the list stays stable after the constructor has walked it.
            QueueServices = new List<IQueueService>(services);
            foreach (var queueService in QueueServices)
            {
                // Initial settings if no settings exist
                var settings = monitoringSettingsRepository.GetMonitoringSettingsByQueueNameAsync(queueService.Name, CancellationToken.None).Result;
                // Settings are created only for queues with no stored entry, so existing settings
                // are never overwritten.
                if (settings == null)
                {
                    // Defaults log nothing, with an empty base path and subfolders "In" and "Out".
                    settings = new QueueMonitoringSettings
                    {
                        BasePath = "",
                        LogOutgoingMessages = false,
                        IncomingMessagesPath = "In",
                        LogIncomingMessages = false,
                        OutgoingMessagesPath = "Out",
                        QueueName = queueService.Name
                    };

                    // The add is not awaited, so the constructor returns before the settings are
                    // stored and any failure of the add goes unobserved.
                    _ = monitoringSettingsRepository.AddMonitoringSettingsAsync(settings, CancellationToken.None);
                }
            }
        }
    }
}
