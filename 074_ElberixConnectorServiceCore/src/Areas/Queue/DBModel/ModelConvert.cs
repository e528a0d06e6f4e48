/*
 * Maps queue monitoring and runtime settings, field by field, between the database classes in this
 * namespace and the Model classes of the same names. FromDto is a plain static method, while ToDto
 * is an extension on the database type, so a call reads as settings.ToDto().
 */
namespace Elberix.Connector.Service.Core.Areas.Queue.DBModel
{
    internal static class ModelConvert
    {
        /// <summary>
        /// Id is not set, so the result keeps the Guid.Empty default from its property initializer.
        /// </summary>
        public static QueueMonitoringSettings FromDto(Service.Core.Areas.Queue.Model.QueueMonitoringSettings dto)
        {
            return new QueueMonitoringSettings
            {
                QueueName = dto.QueueName,
                LogIncomingMessages = dto.LogIncomingMessages,
                LogOutgoingMessages = dto.LogOutgoingMessages,
                BasePath = dto.BasePath,
                IncomingMessagesPath = dto.IncomingMessagesPath,
                OutgoingMessagesPath = dto.OutgoingMessagesPath
            };
        }

        /// <summary>
        /// The database Id is not copied into the result; only the six listed fields are.
        /// </summary>
        public static Service.Core.Areas.Queue.Model.QueueMonitoringSettings ToDto(this QueueMonitoringSettings dbModel)
        {
            return new Service.Core.Areas.Queue.Model.QueueMonitoringSettings
            {
                QueueName = dbModel.QueueName,
                BasePath = dbModel.BasePath,
                IncomingMessagesPath = dbModel.IncomingMessagesPath,
                LogIncomingMessages = dbModel.LogIncomingMessages,
                LogOutgoingMessages = dbModel.LogOutgoingMessages,
                OutgoingMessagesPath = dbModel.OutgoingMessagesPath
            };
        }

        /// <summary>
        /// As with monitoring settings, Id stays Guid.Empty, and QueueName, MaxQueueLength and
        /// RetryDelay are copied unchanged.
        /// </summary>
        public static QueueRuntimeSettings FromDto(Service.Core.Areas.Queue.Model.QueueRuntimeSettings dto)
        {
            return new QueueRuntimeSettings
            {
                QueueName = dto.QueueName,
                MaxQueueLength = dto.MaxQueueLength,
                RetryDelay = dto.RetryDelay
            };
        }

        /// <summary>
        /// The database Id is dropped, and the other three fields are copied as they are.
        /// </summary>
        public static Service.Core.Areas.Queue.Model.QueueRuntimeSettings ToDto(this QueueRuntimeSettings dbModel)
        {
            return new Service.Core.Areas.Queue.Model.QueueRuntimeSettings
            {
                QueueName = dbModel.QueueName,
                RetryDelay = dbModel.RetryDelay,
                MaxQueueLength = dbModel.MaxQueueLength
            };
        }
    }
}
