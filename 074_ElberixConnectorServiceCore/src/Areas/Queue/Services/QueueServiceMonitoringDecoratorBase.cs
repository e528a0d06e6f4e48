/*
 * Wraps another queue service and, when monitoring settings enable it, writes request messages and
 * response messages to disk as indented XML files named by correlation id before passing each call
 * on. Settings for this queue are loaded from a repository when the object is built, and defaults
 * are stored if none exist. A subscription to the repository's update event swaps in new settings
 * whenever an update for the same queue name arrives. After each load or update, SetupMonitoring
 * resolves and creates the directories, and turns logging off for a direction whose directory
 * cannot be created. Members unrelated to logging forward to the wrapped service, and Dispose
 * detaches the event handler.
 */
using Microsoft.Extensions.Logging;

using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared;

using System.Collections.Concurrent;
using System.Runtime.Serialization;
using System.Xml;

namespace Elberix.Connector.Service.Core.Areas.Queue.Services;

/// <summary>
/// Generic decorator over IQueueService that adds file logging of message payloads; it must be
/// disposed to stop receiving settings updates from the repository.
/// </summary>
public class QueueServiceMonitoringDecoratorBase<TRequest, TResponse, TMessageRequest, TMessageResponse>
    : IQueueService<TRequest, TResponse, TMessageRequest, TMessageResponse>
        where TRequest : QueueItem<TMessageRequest>
        where TResponse : QueueItem<TMessageResponse>
        where TMessageRequest : MessageBase
        where TMessageResponse : MessageBase
{
    /// <summary>
    /// The wrapped service; queue state and all non-logging behaviour come from it.
    /// </summary>
    private readonly IQueueService<TRequest, TResponse, TMessageRequest, TMessageResponse> actual;
    private readonly IQueueMonitoringSettingsRepository monitoringSettingsRepository;
    private readonly ILogger logger;

    /// <summary>
    /// Shared between the constructor, the update handler and the logging methods; an update
    /// replaces the whole object, and SetupMonitoring rewrites its two message paths in place with
    /// the resolved directories.
    /// </summary>
    protected QueueMonitoringSettings QueueMonitoringSettings { get; set; } = null!;

    protected QueueServiceMonitoringDecoratorBase
    (
        IQueueService<TRequest, TResponse, TMessageRequest, TMessageResponse> actualService,
        IQueueMonitoringSettingsRepository monitoringSettingsRepository,
        ILogger logger
    )
    {
        // Must be assigned before the settings lookup below, because Name reads actual.Name.
        actual = actualService;
        this.monitoringSettingsRepository = monitoringSettingsRepository;
        this.logger = logger;

        // Listen for changes in the monitoring settings
        monitoringSettingsRepository.QueueMonitoringUpdated += MonitoringSettingsRepositoryQueueMonitoringUpdated;

        // Load settings for this queue and create defaults if none exist
        QueueMonitoringSettings = monitoringSettingsRepository.GetMonitoringSettingsByQueueNameAsync(Name, CancellationToken.None).Result;
        // A null result means the repository holds no settings for this queue name yet.
        if (QueueMonitoringSettings == null)
        {
            // Defaults keep both logging flags off, so SetupMonitoring creates no directories for
            // a queue that was never configured.
            QueueMonitoringSettings = new QueueMonitoringSettings
            {
                BasePath = "",
                LogIncomingMessages = false,
                IncomingMessagesPath = "In",
                LogOutgoingMessages = false,
                OutgoingMessagesPath = "Out",
                QueueName = Name
            };
            monitoringSettingsRepository.AddMonitoringSettingsAsync(QueueMonitoringSettings, CancellationToken.None);
        }

        // Runs only after QueueMonitoringSettings is assigned, because it reads the flags and
        // paths from it.
        this.SetupMonitoring();
    }

    /// <summary>
    /// Ignores updates meant for other queues; a null argument yields a null QueueName, which does
    /// not match a non-null Name, so it is ignored too.
    /// </summary>
    private void MonitoringSettingsRepositoryQueueMonitoringUpdated(object? sender, QueueMonitoringSettings e)
    {
        if (e?.QueueName != Name)
        {
            return;
        }
        QueueMonitoringSettings = e;
        this.SetupMonitoring();
    }

    private void SetupMonitoring()
    {
        // Resolves one message directory. For example, an empty path with default "In" and
        // BasePath "monitor" becomes Path.Combine("monitor", "In"); a rooted path is kept as
        // given.
        string CreateSubPath(string path, string defaultName)
        {
            // Create a path if none exists and set default name
            if (string.IsNullOrWhiteSpace(path))
            {
                path = defaultName;
            }

            // If relative we append the base path
            if (!Path.IsPathRooted(path))
            {
                // With an empty BasePath, Path.Combine returns the relative path unchanged, so the
                // directory resolves against the process's current directory.
                path = Path.Combine(QueueMonitoringSettings.BasePath, path);
            }

            // Create directory path if not exisitng
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // Return created path
            return path;
        }

        // If we have started monitoring  
        if (QueueMonitoringSettings.LogIncomingMessages || QueueMonitoringSettings.LogOutgoingMessages)
        {
            //Create base directory
            if (!Directory.Exists(QueueMonitoringSettings.BasePath))
            {
                // A failure here is only logged; the flags stay on and the subdirectories are
                // still attempted below.
                try
                {
                    Directory.CreateDirectory(QueueMonitoringSettings.BasePath);
                }
                catch (Exception e)
                {
                    logger.LogCritical(e, $"Failed to create directory for monitoring of {this.Name}. ");
                }
            }

            // Create incoming directory
            try
            {
                // Writing the result back means the logging methods later use the resolved,
                // combined path directly.
                QueueMonitoringSettings.IncomingMessagesPath = CreateSubPath(QueueMonitoringSettings.IncomingMessagesPath, "In");
            }
            catch (Exception e)
            {
                logger.LogCritical(e, $"Failed to create directory for monitoring of {this.Name}. {QueueMonitoringSettings.IncomingMessagesPath}");
                // Turns incoming logging off so the request methods do not try to write into a
                // directory that could not be created.
                QueueMonitoringSettings.LogIncomingMessages = false;
            }

            // Create outgoing directory
            try
            {
                QueueMonitoringSettings.OutgoingMessagesPath = CreateSubPath(QueueMonitoringSettings.OutgoingMessagesPath, "Out");
            }
            catch (Exception e)
            {
                logger.LogCritical(e, $"Failed to create directory for monitoring of {this.Name}. {QueueMonitoringSettings.OutgoingMessagesPath}");
                QueueMonitoringSettings.LogOutgoingMessages = false;
            }
        }
    }

    /// <summary>
    /// Logging failures are caught and logged so they never stop the message from reaching the
    /// wrapped queue.
    /// </summary>
    public async Task AddToRequestQueue(TRequest message, CancellationToken cancellationToken)
    {
        // Log request if needed
        if (QueueMonitoringSettings.LogIncomingMessages)
        {
            try
            {
                // Uses the runtime type of the payload, so a derived message is written with its
                // own data contract rather than TMessageRequest's.
                var serializer = new DataContractSerializer(message.Message.GetType());

                // File.Create overwrites an existing file, so a second message with the same
                // CorrelationId replaces the earlier log.
                await using (var fs = File.Create(Path.Combine(QueueMonitoringSettings.IncomingMessagesPath, $"{message.CorrelationId}.xml")))
                {
                    using (var writer = XmlWriter.Create(fs, new XmlWriterSettings
                    {
                        Indent = true,
                        Async = true
                    }))
                    {
                        serializer.WriteObject(writer, message.Message);
                        // Flushes the writer's buffered XML into the file stream before both are
                        // disposed.
                        await writer.FlushAsync();
                    }
                }
            }
            catch (Exception e)
            {
                logger.LogError(e, $"Failed to log incoming message");
            }
        }
        
        // Call actual service
        await actual.AddToRequestQueue(message, cancellationToken);
    }

    /// <summary>
    /// Logs the same way as AddToRequestQueue, into the same incoming directory; the semaphore
    /// passes through untouched for the wrapped service to signal.
    /// </summary>
    public async Task AddSynchronousRequest(TRequest message, SemaphoreSlim semaphoreSlim, CancellationToken cancellationToken)
    {
        // Log request if needed
        if (QueueMonitoringSettings.LogIncomingMessages)
        {
            try
            {
                var serializer = new DataContractSerializer(message.Message.GetType());

                await using (var fs = File.Create(Path.Combine(QueueMonitoringSettings.IncomingMessagesPath, $"{message.CorrelationId}.xml")))
                {
                    using (var writer = XmlWriter.Create(fs, new XmlWriterSettings
                    {
                        Indent = true,
                    Async = true

                    }))
                    {
                        serializer.WriteObject(writer, message.Message);
                        await writer.FlushAsync();
                    }
                }
            }
            catch (Exception e)
            {
                logger.LogError(e, $"Failed to log incoming message");
            }
        }

        // Call actual service
        await actual.AddSynchronousRequest(message, semaphoreSlim, cancellationToken);
    }

    /// <summary>
    /// Forwarded so that waiters observe the wrapped queue's signals directly.
    /// </summary>
    public SemaphoreSlim RequestAddedEvent => actual.RequestAddedEvent;
    public QueueRuntimeSettings RuntimeSettings => actual.RuntimeSettings;

    public bool PublishEventsOnQueueChange
    {
        get => actual.PublishEventsOnQueueChange;
        set => actual.PublishEventsOnQueueChange = value;
    }

    public ConcurrentDictionary<Guid, QueueEvent> Events => actual.Events;

    public bool HandlesRequestsOfType(Type requestType) => actual.HandlesRequestsOfType(requestType);

    public Task<RelayMessage> EnqueueRelayMessageAndWaitForResponse(RelayMessage msg, IRequestContext requestContext, CancellationToken cancellationToken) =>
        actual.EnqueueRelayMessageAndWaitForResponse(msg, requestContext, cancellationToken);

    public Task<TRequest> DequeueRequest(CancellationToken cancellationToken) => actual.DequeueRequest(cancellationToken);

    public Task<TResponse> DequeueSynchronousResponse(Guid synchronizationId, CancellationToken cancellationToken) =>
        actual.DequeueSynchronousResponse(synchronizationId, cancellationToken);

    /// <summary>
    /// Mirror of the request logging, driven by LogOutgoingMessages and writing into
    /// OutgoingMessagesPath.
    /// </summary>
    public async Task AddToResponseQueue(TResponse message, CancellationToken cancellationToken)
    {
        // Log response if needed
        if (QueueMonitoringSettings.LogOutgoingMessages)
        {
            try
            {
                var serializer = new DataContractSerializer(message.Message.GetType());

                await using (var fs = File.Create(Path.Combine(QueueMonitoringSettings.OutgoingMessagesPath, $"{message.CorrelationId}.xml")))
                {
                    using (var writer = XmlWriter.Create(fs, new XmlWriterSettings
                    {
                        Indent = true,
                    Async = true
                    }))
                    {
                        serializer.WriteObject(writer, message.Message);
                        await writer.FlushAsync();
                    }
                }
            }
            catch (Exception e)
            {
                logger.LogError(e, $"Failed to log outgoing message");
            }
        }

        // Call actual service
        await actual.AddToResponseQueue(message, cancellationToken);
    }

    public int GetRequestQueueLength() => actual.GetRequestQueueLength();
    public int GetResponseQueueLength() => actual.GetResponseQueueLength();

    public QueueStatus GetQueueStatus() => actual.GetQueueStatus();
    public SemaphoreSlim ResponseAddedEvent => actual.ResponseAddedEvent;

    public Task<TResponse> DequeueResponse(CancellationToken cancellationToken) => actual.DequeueResponse(cancellationToken);
    /// <summary>
    /// Implemented here rather than forwarded so the request goes through this class's
    /// AddSynchronousRequest and is logged. The semaphore starts at zero, so WaitAsync blocks until
    /// the wrapped service releases it; the response is then fetched by the request's
    /// SynchronizationId. Cancellation while waiting ends the wait with an
    /// OperationCanceledException.
    /// </summary>
    public async Task<TResponse> AddSynchronousRequestAndWaitForResponse(TRequest queueItem, CancellationToken cancellationToken)
    {
        // Send messsage to queue and wait for semaphore
        SemaphoreSlim semaphore = new SemaphoreSlim(0);
        await AddSynchronousRequest(queueItem, semaphore, cancellationToken);

        // Wait for response to be added
        await semaphore.WaitAsync(cancellationToken);

        // Finally dequeue response and return
        return await DequeueSynchronousResponse(queueItem.SynchronizationId, cancellationToken);
    }

    /// <summary>
    /// Forwarded directly, so requests sent through this overload bypass this class's message
    /// logging.
    /// </summary>
    public Task<TMessageResponse> AddSynchronousRequestAndWaitForResponse(TMessageRequest request, IRequestContext requestContext,
        CancellationToken cancellationToken) =>
        actual.AddSynchronousRequestAndWaitForResponse(request, requestContext, cancellationToken);

    /// <summary>
    /// Also the key used to load settings and to filter update events.
    /// </summary>
    public string Name => actual.Name;

    /// <summary>
    /// Only unsubscribes from the repository event; the wrapped service is not disposed here.
    /// </summary>
    public void Dispose()
    {
        monitoringSettingsRepository.QueueMonitoringUpdated -= MonitoringSettingsRepositoryQueueMonitoringUpdated;
    }
}
